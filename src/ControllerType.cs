using System.Linq;

namespace Grand_Class_Melee
{
    /// <summary>
    /// A Player's input can come from a multitude of sources, each with their own
    /// unique way of configuring keys to actions.
    /// </summary>
    public enum ControllerType
    {
        Keyboard,
        GamePad1,
        GamePad2,
        GamePad3,
        GamePad4,
        GamePad5,
        GamePad6,
        GamePad7,
        GamePad8,
        /// <summary>
        /// Count is the number of real input sources, the keyboard plus eight gamepads; None lies
        /// outside that range.
        /// </summary>
        Count,
        None
    }
}
