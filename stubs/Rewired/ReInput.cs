// Stand-in for Rewired, the gamepad input plug-in (a stand-in: the plug-in is not on this machine).
// One pad at most; player 0 gets it. The host plugs it in and presses its buttons (PlugPad, Press,
// Release, SetAxis); Input.joystickNames lists its name while it is plugged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

    public class Controller
    {
        public readonly string name;
        public readonly ControllerType type;
        internal readonly HashSet<string> held = new HashSet<string>();
        internal readonly HashSet<string> downs = new HashSet<string>();
        internal readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        internal Controller(string name, ControllerType type) { this.name = name; this.type = type; }
    }

    public class ControllerMap { }

    public class Player
    {
        public readonly int id;
        public readonly ControllerHelper controllers;

        internal Player(int id) { this.id = id; controllers = new ControllerHelper(this); }

        // The pad's state while it is plugged in and assigned to this player.
        Controller Pad => controllers.GetController(ControllerType.Joystick, 0);

        public bool GetButtonDown(string action) { Controller c = Pad; return c != null && c.downs.Contains(action); }
        public bool GetButton(string action) { Controller c = Pad; return c != null && c.held.Contains(action); }
        public float GetAxis(string action)
        {
            Controller c = Pad;
            return c != null && c.axes.TryGetValue(action, out float v) ? v : 0f;
        }

        public class ControllerHelper
        {
            readonly Player player;
            internal ControllerHelper(Player player) { this.player = player; }

            /// Null while no pad is plugged in (or for another player, type or index).
            public Controller GetController(ControllerType type, int index)
            {
                Controller pad = ReInput.pad;
                if (player.id != 0 || type != ControllerType.Joystick || index != 0 || pad == null)
                    return null;
                return Array.IndexOf(Input.joystickNames, pad.name) >= 0 ? pad : null;
            }
        }
    }

    public static class ReInput
    {
        public class PlayerHelper
        {
            readonly Dictionary<int, Player> all = new Dictionary<int, Player>();

            public Player GetPlayer(int playerId)
            {
                if (!all.TryGetValue(playerId, out Player p))
                    all[playerId] = p = new Player(playerId);
                return p;
            }
        }

        public static readonly PlayerHelper players = new PlayerHelper();

        internal static Controller pad;
        static bool hooked;

        // ---- host side (the start and tests) ----

        /// Plugs in a pad named name (replacing any pad); its name joins Input.joystickNames.
        public static void PlugPad(string name)
        {
            UnplugPad();
            pad = new Controller(name, ControllerType.Joystick);
            List<string> names = new List<string>(Input.joystickNames);
            names.Add(name);
            Input.joystickNames = names.ToArray();
        }

        /// Unplugs the pad: its name leaves Input.joystickNames and its state is lost.
        public static void UnplugPad()
        {
            if (pad == null)
                return;
            List<string> names = new List<string>(Input.joystickNames);
            names.Remove(pad.name);
            Input.joystickNames = names.ToArray();
            pad = null;
        }

        /// GetButtonDown(action) is true until the end of the next frame, GetButton(action) until Release.
        public static void Press(string action)
        {
            if (pad == null)
                return;
            pad.downs.Add(action);
            pad.held.Add(action);
            if (!hooked)
            {
                hooked = true;
                Engine.FrameEnded += ClearDowns;
            }
        }

        public static void Release(string action)
        {
            if (pad != null)
                pad.held.Remove(action);
        }

        /// The axis keeps value until set again or the pad is unplugged.
        public static void SetAxis(string axis, float value)
        {
            if (pad != null)
                pad.axes[axis] = value;
        }

        static void ClearDowns()
        {
            if (pad != null)
                pad.downs.Clear();
            Engine.FrameEnded -= ClearDowns;
            hooked = false;
        }
    }
}
