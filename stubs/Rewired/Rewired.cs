// Stand-in for Rewired, the gamepad layer: one player whose buttons and axes come from joysticks
// that the host plugs in and drives (stand-in-only calls), and their vibration.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        /// <summary>
        /// Always true here, whereas Rewired reports false until its input manager has initialized.
        /// </summary>
        public static bool isReady = true;
        public static readonly PlayerHelper players = new PlayerHelper();

        /// <summary>Stand-in only: plugs a joystick into player 0.</summary>
        public static Joystick PlugJoystick()
        {
            var j = new Joystick();
            players.GetPlayer(0).controllers.joysticks.Add(j);
            return j;
        }
        /// <summary>Stand-in only: unplugs every joystick.</summary>
        public static void Reset() => players.list.Clear();
    }

    public class PlayerHelper
    {
        internal readonly Dictionary<int, Player> list = new Dictionary<int, Player>();
        public Player GetPlayer(int playerId)
        {
            if (!list.TryGetValue(playerId, out Player p)) list[playerId] = p = new Player();
            return p;
        }
    }

    public class Player
    {
        public readonly ControllerHelper controllers = new ControllerHelper();
        public float GetAxis(string actionName)
        {
            float v = 0;
            foreach (Joystick j in controllers.joysticks) if (j.axes.TryGetValue(actionName, out float a) && a != 0) v = a;
            return v;
        }
        public bool GetButton(string actionName)
        {
            foreach (Joystick j in controllers.joysticks) if (j.buttons.Contains(actionName)) return true;
            return false;
        }
    }

    public class ControllerHelper
    {
        internal readonly List<Joystick> joysticks = new List<Joystick>();
        public readonly MapHelper maps = new MapHelper();
        public int joystickCount => joysticks.Count;
        public IList<Joystick> Joysticks => joysticks;
    }

    public class MapHelper
    {
        readonly Dictionary<string, List<ControllerMap>> categories = new Dictionary<string, List<ControllerMap>>();
        public IEnumerable<ControllerMap> GetAllMapsInCategory(string categoryName)
        {
            if (!categories.TryGetValue(categoryName, out List<ControllerMap> maps))
                categories[categoryName] = maps = new List<ControllerMap> { new ControllerMap() };
            return maps;
        }
    }

    public class ControllerMap
    {
        public bool enabled;
    }

    public class Joystick
    {
        internal readonly HashSet<string> buttons = new HashSet<string>();
        internal readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public bool supportsVibration = true;
        /// <summary>Stand-in only: the last vibration set (left, right, left duration, right duration).</summary>
        public float[] lastVibration;

        /// <summary>
        /// Only records the values; no motor runs and nothing stops after the durations, unlike
        /// Rewired.
        /// </summary>
        public void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration, float rightMotorDuration)
            => lastVibration = new[] { leftMotorLevel, rightMotorLevel, leftMotorDuration, rightMotorDuration };

        /// <summary>Stand-in only: holds or releases a button action.</summary>
        public void SetButton(string actionName, bool held)
        {
            if (held) buttons.Add(actionName); else buttons.Remove(actionName);
        }
        /// <summary>Stand-in only: sets an axis action.</summary>
        public void SetAxis(string actionName, float value) => axes[actionName] = value;
    }
}

namespace Rewired.Integration.UnityUI
{
    /// <summary>
    /// Only holds the action names; unlike Rewired's module, it moves no UI selection and sends no
    /// submit or cancel events.
    /// </summary>
    public class RewiredStandaloneInputModule : MonoBehaviour
    {
        public string submitButton = "UISubmit";
        public string cancelButton = "UICancel";
    }
}
