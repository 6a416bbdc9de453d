// Stand-in for Rewired's UI input module (a stand-in: the plug-in is not on this machine).
// While the EventSystem is enabled it reads player 0: a down of submitButton clicks the selected,
// interactable button, and a push of horizontalAxis or verticalAxis past 0.5 moves the selection once
// to the nearest interactable button that way (Unity's automatic navigation; no repeat while held).
// Empty names (gamepad.enable_input_module(false)) read nothing.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Rewired.UI { }
namespace Rewired.UI.ControlMapper { }

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : MonoBehaviour
    {
        public string horizontalAxis = "UIHorizontal";
        public string verticalAxis = "UIVertical";
        public string submitButton = "UISubmit";
        public string cancelButton = "UICancel";

        Vector2 last_push;

        void Update()
        {
            Player p = ReInput.players.GetPlayer(0);
            Vector2 push = new Vector2(horizontalAxis == "" ? 0 : p.GetAxis(horizontalAxis), verticalAxis == "" ? 0 : p.GetAxis(verticalAxis));
            if (push.magnitude > 0.5f && last_push.magnitude <= 0.5f && EventSystem.current != null && EventSystem.current.enabled)
                navigate(push);
            last_push = push;
            if (submitButton == "" || EventSystem.current == null || !EventSystem.current.enabled || !p.GetButtonDown(submitButton))
                return;
            GameObject sel = EventSystem.current.currentSelectedGameObject;
            Button b = sel != null && sel.active ? sel.GetComponent<Button>() : null;
            if (b != null && b.interactable)
                b.onClick.Invoke();
        }

        // Unity's automatic navigation: the button that way with the best dot / squared distance.
        static void navigate(Vector2 push)
        {
            GameObject sel = EventSystem.current.currentSelectedGameObject;
            if (sel == null || !sel.active)
                return;
            bool across = Mathf.Abs(push.x) > Mathf.Abs(push.y);
            Button best = null;
            float best_score = 0;
            foreach (Button b in Object.FindObjectsOfType(typeof(Button)) as Button[])
            {
                Vector3 to = b.transform.position - sel.transform.position;
                float dot = across ? to.x * push.x : to.y * push.y;
                if (!b.interactable || b.gameObject == sel || dot <= 0)
                    continue;
                float score = dot / (to.magnitude * to.magnitude);
                if (score > best_score)
                {
                    best_score = score;
                    best = b;
                }
            }
            if (best != null)
                EventSystem.current.SetSelectedGameObject(best.gameObject);
        }
    }
}
