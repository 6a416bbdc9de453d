/*
 * Turns mouse or touch drags of the stick, d-pad values and gamepad actions into a single cardinal
 * direction in arrow, a one-frame press pulse and hold timers. Each Update first refreshes the
 * per-direction flags through check_keys. It then measures the stick against a trailing anchor,
 * stick_offset, lets keys override the direction, drags the anchor after the stick, and clears the
 * outputs when there is no input.
 */
using UnityEngine;

public class joystick : MonoBehaviour
{
    public Transform temp_helper;
    public Transform stick;
    
    public d_pad Dpad;

    [Header("output")]
    public Vector3 arrow;
    internal bool old_press = false;
    public bool press = false;
    public int press_real = 0;

    public float hold = 0;
    public float hold2 = 0;
    public float arrow_trashold = 20;

    float axis_tresshold = 0.2f;

    private Vector3 stick_offset;

    [Header("local multi keys")]
    public bool left = false;
    public bool right = false;
    public bool up = false;
    public bool down = false;
    public bool left_DOWN = false;
    public bool right_DOWN = false;
    public bool up_DOWN = false;
    public bool down_DOWN = false;
    public bool left_LAST = false;
    public bool right_LAST = false;
    public bool up_LAST = false;
    public bool down_LAST = false;

    // Use this for initialization
    void Start()
    {
        
    }

    /// <summary>
    /// press_real is decremented each Update, so a call leaves it nonzero until the second Update
    /// after it.
    /// </summary>
    public void _press_real() { press_real = 2; }

    /// <summary>
    /// The _DOWN flags are true only on the frame a direction turns active; the _LAST latch blocks
    /// them until that direction's condition goes false again. Axis values count past 0.2, so for
    /// example a vertical axis of 0.5 sets up.
    /// </summary>
    public void check_keys()
    {
        left = false; right = false; up = false; down = false;
        left_DOWN = false; right_DOWN = false; up_DOWN = false; down_DOWN = false;

        if (Dpad.Yaxe_down > 0 || G.GP.myGP.GetButtonDown("move_up") || G.GP.myGP.GetAxis("move_vertical") > axis_tresshold)
        {
            if (up_LAST == false)
            {
                up_DOWN = true;
                up_LAST = true;
            }
        }
        else
        {
            up_LAST = false;
        }

        if (Dpad.Yaxe_down < 0 || G.GP.myGP.GetButtonDown("move_down") || G.GP.myGP.GetAxis("move_vertical") < -axis_tresshold)
        {
            if (down_LAST == false)
            {
                down_DOWN = true;
                down_LAST = true;
            }
        }
        else
        {
            down_LAST = false;
        }

        if (Dpad.Xaxe_down < 0 || G.GP.myGP.GetButtonDown("move_left") || G.GP.myGP.GetAxis("move_horizontal") < -axis_tresshold)
        {
            if (left_LAST == false)
            {
                left_DOWN = true;
                left_LAST = true;
            }
        }
        else
        {
            left_LAST = false;
        }

        if (Dpad.Xaxe_down > 0 || G.GP.myGP.GetButtonDown("move_right") || G.GP.myGP.GetAxis("move_horizontal") > axis_tresshold)
        {
            if (right_LAST == false)
            {
                right_DOWN = true;
                right_LAST = true;
            }
        }
        else
        {
            right_LAST = false;
        }
        
        if (Dpad.Yaxe > 0 || G.GP.myGP.GetButton("move_up") || G.GP.myGP.GetAxis("move_vertical") > axis_tresshold) { up = true; }       

        if (Dpad.Yaxe < 0 || G.GP.myGP.GetButton("move_down") || G.GP.myGP.GetAxis("move_vertical") < -axis_tresshold) { down = true; }

        if (Dpad.Xaxe < 0 || G.GP.myGP.GetButton("move_left") || G.GP.myGP.GetAxis("move_horizontal") < -axis_tresshold) { left = true; }

        if (Dpad.Xaxe > 0 || G.GP.myGP.GetButton("move_right") || G.GP.myGP.GetAxis("move_horizontal") > axis_tresshold) { right = true; }
    }

    
    
    // Update is called once per frame
    void Update()
    {
        check_keys();

        temp_helper.localPosition = stick_offset;


        press = false;

        if (press_real > 0) press_real--;

        bool offset_made = false;

        if (!Input.GetMouseButton(0))
        {
            old_press = false;
        }

        // hold counts the seconds, capped at 10, that the mouse is held before a drag registers a
        // press. When the mouse is released, or after a press, hold rests at -0.25, which the last
        // line checks for.
        if (!Input.GetMouseButton(0) || old_press) { hold = -0.25f; }
        if (Input.GetMouseButton(0) && old_press == false)
        {
            hold += Time.deltaTime;
            if (hold > 10) hold = 10;
        }

        // A drag further than arrow_trashold from the anchor fires press once per mouse hold,
        // guarded by old_press, and snaps to a cardinal arrow with x tested first; the stick's y
        // maps to arrow z. Example: a drag of (15, -25) normalizes to (0.51, -0.86), neither
        // component is above 0.7, so arrow becomes (0,0,-1).
        if ((stick.localPosition - stick_offset).magnitude > arrow_trashold && Input.GetMouseButton(0)) //NORMAL MODE
        {
            offset_made = true;

            hold2 = Mathf.Clamp01(hold2 + Time.deltaTime);
            if (!old_press) { press = true; old_press = true; }
            Vector3 temp_arrow = new Vector3(stick.localPosition.x - stick_offset.x, 0, stick.localPosition.y - stick_offset.y).normalized;

            if (temp_arrow.x > 0.7f) arrow = new Vector3(1, 0, 0);
            else if (temp_arrow.x < -0.7f) arrow = new Vector3(-1, 0, 0);
            else if (temp_arrow.z > 0.7f) arrow = new Vector3(0, 0, 1);
            else arrow = new Vector3(0, 0, -1);
        }

        //LOCAL_KEYS
        if (up_DOWN) { press = true; }
        if (down_DOWN) { press = true; }
        if (left_DOWN) { press = true; }
        if (right_DOWN) { press = true; }

        // Held keys overwrite the stick direction in the order up, down, left, right, so when
        // several are held the last one wins.
        if (up)
        {
            arrow = new Vector3(0, 0, 1);
            hold2 = Mathf.Clamp01(hold2 + Time.deltaTime);
            offset_made = true;
        }
        if (down)
        {
            arrow = new Vector3(0, 0, -1);
            hold2 = Mathf.Clamp01(hold2 + Time.deltaTime);
            offset_made = true;
        }
        if (left)
        {
            arrow = new Vector3(-1, 0, 0);
            hold2 = Mathf.Clamp01(hold2 + Time.deltaTime);
            offset_made = true;
        }
        if (right)
        {
            arrow = new Vector3(1, 0, 0);
            hold2 = Mathf.Clamp01(hold2 + Time.deltaTime);
            offset_made = true;
        }

        //GLIDER
        float max = arrow_trashold * 2;

        // Keeps the anchor within twice the threshold of the stick on each axis, so it trails a
        // long drag. The axis across the arrow then eases toward the stick, so sideways drift does
        // not change the chosen direction.
        stick_offset = new Vector3(
        Mathf.Clamp(stick_offset.x, stick.localPosition.x - max, stick.localPosition.x + max),
        Mathf.Clamp(stick_offset.y, stick.localPosition.y - max, stick.localPosition.y + max),
        Mathf.Clamp(stick_offset.z, stick.localPosition.z - max, stick.localPosition.z + max));

        if (arrow.z != 0) stick_offset = Vector3.Lerp(stick_offset, new Vector3(stick.localPosition.x, stick_offset.y, stick_offset.z), Time.deltaTime * 5);

        if (arrow.x != 0) stick_offset = Vector3.Lerp(stick_offset, new Vector3(stick_offset.x , stick.localPosition.y, stick.localPosition.z), Time.deltaTime * 5);

        // With no drag past the threshold and no key held, the direction and hold2 reset; the
        // anchor returns to the origin only once the mouse is up.
        if (offset_made == false)
        {
            hold2 = 0;
            arrow = new Vector3(0, 0, 0);
            if (!Input.GetMouseButton(0)) stick_offset = new Vector3(0, 0, 0);
        }

        // Recentres the stick when hold sits at its rest value, no press fired this frame and no
        // direction is held.
        if(hold < -0.24999f && !press && hold2 < 0.001f) stick.transform.localPosition = new Vector3();
    }
}
