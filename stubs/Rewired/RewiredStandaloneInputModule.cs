// Stand-in for Rewired's UI input module (a stand-in: the plug-in is not on this machine).
// While the EventSystem is enabled it reads player 0: a down of submitButton clicks the selected,
// interactable button. Empty names (gamepad.enable_input_module(false)) read nothing. Moving the
// selection by axis is not done.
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

        void Update()
        {
            if (submitButton == "" || EventSystem.current == null || !EventSystem.current.enabled || !ReInput.players.GetPlayer(0).GetButtonDown(submitButton))
                return;
            GameObject sel = EventSystem.current.currentSelectedGameObject;
            Button b = sel != null && sel.active ? sel.GetComponent<Button>() : null;
            if (b != null && b.interactable)
                b.onClick.Invoke();
        }
    }
}
