/*
 * Tracks whether a gamepad is connected and drives the gamepad-only UI. Update polls joystick
 * names once per second and flips the UI root and finger meshes through set_connected. A "finger"
 * pointer follows the EventSystem's selected button within the current NUI group. The check_*
 * methods read Rewired player 0 actions for pause, attacks and item switching, and ignore them
 * while UIculldown is above zero. The four attack buttons Y/B/A/X are placed by
 * show_attack_button, and their label colours come from the named theme applied in Start.
 */
using UnityEngine;
using Rewired;
using Rewired.UI;
using Rewired.UI.ControlMapper;
using Rewired.Integration.UnityUI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class gamepad : MonoBehaviour
{
    [Header("UI")]
    public Transform finger;
    public GameObject finger_mesh;
    public Image finger_MR;
    public GameObject alter_finger_mesh;
    public Transform finger_target;
    public RewiredStandaloneInputModule SIM;
    public EventSystem ES;
    Button previousButton;
    /// <summary>
    /// Frame counter: finger_hide sets it to 2 and Update lowers it by one per frame, so the
    /// check_* methods ignore input for the two frames after the finger hides.
    /// </summary>
    public int UIculldown;

    [Header("Attack Buttons")]
    public Transform Y;
    public Transform B;
    public Transform A;
    public Transform X;
    public GameObject root;

    /// <summary>
    /// Name of the colour theme applied in Start; it is replaced with "android" when PlayerPrefs
    /// has no "defult_keymap" key.
    /// </summary>
    public string set_keymap = "ios";

    string[] gamepads;

    public string GPname = "";
    public string MGPname = "";
    [Header("Gamepad status")]
    public bool GPconnected;
    /// <summary>
    /// Seconds until the next joystick poll; it starts at 1, so the first check happens about one
    /// second after load.
    /// </summary>
    float check_gamepads_culldown = 1;

    internal Rewired.Player myGP;
    Rewired.ControllerMap controllerMap;
    Rewired.Controller controller;

    /// <summary>
    /// While true, finger_update does nothing; only finger_start_from clears it, and only once it
    /// finds a selectable button.
    /// </summary>
    bool waiting_next_nui_group;

    void Awake()
    {
        myGP = ReInput.players.GetPlayer(0);
        controller = myGP.controllers.GetController(Rewired.ControllerType.Joystick, 0);
    }

    public void finger_hide()
    {
        if (finger.gameObject.active == true)
        {
            finger.gameObject.active = false;
            UIculldown = 2;
            if (ES.enabled == true)
                EventSystem.current.SetSelectedGameObject(null);
        }
    }

    /// <summary>
    /// Selects the first active, interactable button in the group's start list and moves the finger
    /// there; if no button qualifies, nothing changes. Clearing previousButton lets the next
    /// finger_update treat the selection as new.
    /// </summary>
    public void finger_start_from(bool visible_finger)
    {
        if (G.NUI.cur_group_S != null && G.NUI.cur_group_S.GP_start_from_button.Count > 0 && ES.enabled == true)
        {
            foreach (Button butt in G.NUI.cur_group_S.GP_start_from_button)
            {
                if (butt.gameObject.active == true && butt.interactable == true)
                {
                    EventSystem.current.SetSelectedGameObject(butt.gameObject);
                    previousButton = null;
                    finger_MR.enabled = visible_finger;
                    finger_to_Button(butt);
                    waiting_next_nui_group = false;
                    break;
                }
            }
        }
        else
            finger_hide();
    }

    /// <summary>
    /// A hidden finger is snapped onto the target before it is shown, so it does not glide in from
    /// its old spot.
    /// </summary>
    void finger_to_Button(Button butt)
    {
        finger_target = butt.transform;
        if (finger.gameObject.active == false)
        {
            finger.position = finger_target.position;
            finger.gameObject.active = true;
        }
    }

    /// <summary>
    /// Hides the finger and pauses tracking until a later finger_start_from call finds a button.
    /// </summary>
    public void start_waitinh_next_nui_group()
    {
        finger_hide();
        waiting_next_nui_group = true;
    }

    void finger_update()
    {
        if (G.NUI.cur_group_S != null && G.NUI.cur_group_S.GP_start_from_button.Count > 0 && waiting_next_nui_group == false && ES.enabled == true)
        {
            if (finger_target)
            {
                // The lerp factor of 20·deltaTime covers about a third of the remaining distance
                // per frame at 60 fps.
                finger.position = Vector3.Lerp(finger.position, finger_target.position, Time.deltaTime * 20f);
            }
            GameObject SO = EventSystem.current.currentSelectedGameObject;
            // If nothing is selected, or the selection is inactive, the start button is reselected
            // and the rest of this frame's tracking is skipped.
            if (SO == null || (SO != null && SO.gameObject.active == false))
            {
                if (G.NUI.cur_group_S != null)
                {
                    finger_start_from(G.NUI.cur_group_S.visible_finger);
                }
                else
                {
                    finger_start_from(true);
                }
                return;
            }
            
          
            Button butt = SO.GetComponent<Button>();
            if (butt == null || (butt != null && butt.interactable == false))
            {
                if (G.NUI.cur_group_S != null)
                {
                    finger_start_from(G.NUI.cur_group_S.visible_finger);
                }
                else
                {
                    finger_start_from(true);
                }
                return;
            }
            // The finger does not follow a selection named "PauseButton", but previousButton is
            // still updated.
            if (butt != null && butt != previousButton && butt.transform.name != "PauseButton")
            {
                finger_to_Button(butt);
            }
            previousButton = butt;
        }
    }

    /// <summary>
    /// Empty axis and button names stop the input module from navigating the UI; true restores the
    /// Rewired action names.
    /// </summary>
    public void enable_input_module(bool B)
    {
        if (B == false)
        {
            SIM.horizontalAxis = "";
            SIM.verticalAxis = "";
            SIM.submitButton = "";
            SIM.cancelButton = "";
        }
        else
        {
            SIM.horizontalAxis = "UIHorizontal";
            SIM.verticalAxis = "UIVertical";
            SIM.submitButton = "confirm";
            SIM.cancelButton = "UICancel";
        }
    }

    void Update()
    {
        check_gamepads_culldown -= Time.deltaTime;
        if (check_gamepads_culldown < 0)
        {
            check_gamepads_culldown = 1;
            gamepads = Input.GetJoystickNames();

            // The first joystick name being non-empty counts as connected; state only changes on a
            // transition.
            if (GPconnected == false && gamepads.Length > 0 && gamepads[0] != "")
            {
                set_connected(true);
                GPname = gamepads[0];
                controller = myGP.controllers.GetController(Rewired.ControllerType.Joystick, 0);

                // The "gamepad" PlayerPrefs key limits the analytics report to the first
                // connection seen.
                if (PlayerPrefs.HasKey("gamepad") == false)
                {
                    G.ANAL.report_gamepad();
                    PlayerPrefs.SetInt("gamepad", 0);
                }

            }
            else if ((GPconnected == true && gamepads.Length == 0) || (GPconnected == true && gamepads.Length > 0 && gamepads[0] == ""))
            {
                // A disconnect is detected when the name list is empty or its first entry is
                // empty.
                GPname = "";
                MGPname = "";
                set_connected(false);
                controller = null;
            }
        }



        if (UIculldown > 0)
            UIculldown--;

        finger_update();
    }

    /// <summary>
    /// root and finger_mesh follow the connection state, and alter_finger_mesh takes the opposite
    /// one.
    /// </summary>
    void set_connected(bool ST)
    {
        GPconnected = ST;
        root.active = ST;
        finger_mesh.active = ST;
        if (ST == true)
        {
            alter_finger_mesh.active = false;
        }
        else
        {
            alter_finger_mesh.active = true;
        }

    }

    void Start()
    {
        if (PlayerPrefs.HasKey("defult_keymap") == false)
        {
            set_keymap = "android";
        }

        // Starts in the disconnected state with all attack buttons hidden; the Update poll turns
        // the UI on later.
        assign_color_theme(set_keymap);
        set_connected(false);
        hide_attack_buttons();
    }

    public void hide_attack_buttons()
    {
        Y.gameObject.active = false;
        B.gameObject.active = false;
        A.gameObject.active = false;
        X.gameObject.active = false;
    }

    /// <summary>
    /// Y is the default, and later checks override earlier ones: direction (0.7,0,-0.7) first picks
    /// B, then A, and stays A; (-0.7,0,-0.7) ends on X.
    /// </summary>
    public void show_attack_button(Vector3 direct, Vector3 pos)
    {
        Transform BB = Y;
        if (direct.x > 0.5f)
            BB = B;
        if (direct.z < -0.5f)
            BB = A;
        if (direct.x < -0.5f)
            BB = X;

        BB.gameObject.active = true;
        BB.position = pos;
    }




    public void check_pause()
    {
        if (UIculldown == 0)
            if (myGP.GetButtonDown("pause"))
            {
                G.NUI.start_pause();
                return;
            }
    }



    /// <summary>
    /// At most one attack fires per call, checked in the order Y, B, A, X; each needs its button
    /// visible, and the attack targets that button's position.
    /// </summary>
    public void check_attak()
    {
        if (UIculldown == 0)
            if (myGP.GetButtonDown("attak_up") && Y.gameObject.active == true)
            {
                G.GAME.start_hero_attak(Y.transform.position);
                return;
            }
        if (UIculldown == 0)
            if (myGP.GetButtonDown("attak_right") && B.gameObject.active == true)
            {
                G.GAME.start_hero_attak(B.transform.position);
                return;
            }
        if (UIculldown == 0)
            if (myGP.GetButtonDown("attak_down") && A.gameObject.active == true)
            {
                G.GAME.start_hero_attak(A.transform.position);
                return;
            }
        if (UIculldown == 0)
            if (myGP.GetButtonDown("attak_left") && X.gameObject.active == true)
            {
                G.GAME.start_hero_attak(X.transform.position);
                return;
            }
    }

    /// <summary>
    /// next_item is checked before prev_item, so if both are pressed in the same frame, only +1
    /// applies.
    /// </summary>
    public void check_switch_item()
    {
        if (UIculldown == 0)
            if (myGP.GetButtonDown("next_item"))
            {
                G.GAME.change_hero_item(1);
                return;
            }
        if (UIculldown == 0)
            if (myGP.GetButtonDown("prev_item"))
            {
                G.GAME.change_hero_item(-1);
                return;

            }
    }
    [System.Serializable]
    public class _color_themes
    {
        public string name = "";
        public Color Y;
        public Color B;
        public Color A;
        public Color X;
    }

    [Header("Color themes")]
    public _color_themes[] color_themes;
    public TextMesh[] TMbutton;
    public Material circle;

    /// <summary>
    /// The first theme with a matching name colours each button's label, the TextMesh on the first
    /// child of its first child; if no theme matches, nothing changes.
    /// </summary>
    void assign_color_theme(string name)
    {
        foreach (_color_themes T in color_themes)
        {
            if (T.name == name)
            {
                Y.GetChild(0).GetChild(0).GetComponent<TextMesh>().color = T.Y;
                B.GetChild(0).GetChild(0).GetComponent<TextMesh>().color = T.B;
                A.GetChild(0).GetChild(0).GetComponent<TextMesh>().color = T.A;
                X.GetChild(0).GetChild(0).GetComponent<TextMesh>().color = T.X;
                break;
            }

        }

    }

    /// <summary>
    /// The circle tint is grey with the given alpha, while labels get double the alpha, so 0.25
    /// gives labels 0.5.
    /// </summary>
    public void set_alpha(float alpha)
    {
        circle.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, alpha));

        foreach (TextMesh T in TMbutton)
        {
            T.color = new Color(T.color.r, T.color.g, T.color.b, alpha * 2);
        }


    }

}
