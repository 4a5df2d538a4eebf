// Stand-in for PlatformerPro's input layer (PlatformerPro.Input and a StandardInput that reads the engine's UnityEngine.Input).
using UnityEngine;

namespace PlatformerPro
{
    public enum ButtonState { NONE, DOWN, HELD, UP }

    public enum KeyType { UP, DOWN }

    public class StandardInputData { }

    /// <summary>The character's view of the controls.</summary>
    public abstract class Input : MonoBehaviour
    {
        public abstract float HorizontalAxis { get; }
        public abstract int HorizontalAxisDigital { get; }
        public abstract ButtonState HorizontalAxisState { get; }
        public abstract float VerticalAxis { get; }
        public abstract int VerticalAxisDigital { get; }
        public abstract ButtonState VerticalAxisState { get; }
        public abstract float AltHorizontalAxis { get; }
        public abstract int AltHorizontalAxisDigital { get; }
        public abstract ButtonState AltHorizontalAxisState { get; }
        public abstract float AltVerticalAxis { get; }
        public abstract int AltVerticalAxisDigital { get; }
        public abstract ButtonState AltVerticalAxisState { get; }
        public abstract ButtonState JumpButton { get; }
        public abstract ButtonState ActionButton { get; }
        public abstract ButtonState RunButton { get; }
        public abstract ButtonState PauseButton { get; }
        public abstract bool AnyKey { get; }
        public abstract void ForceButtonState(int index, ButtonState state);
        public abstract ButtonState GetActionButtonState(int buttonIndex);
        public abstract string GetAxisForType(KeyType type);
        public abstract KeyCode GetKeyForType(KeyType type, int keyNumber);
        public abstract bool LoadInputData(string dataName);
        public abstract void LoadInputData(StandardInputData data);
        public abstract bool SaveInputData();
        public abstract bool SetAxis(KeyType type, string axis, bool reverseAxis);
        public abstract bool SetKey(KeyType type, KeyCode keyCode);
        public abstract bool SetKey(KeyType type, KeyCode keyCode, int keyNumber);
    }

    /// <summary>Axes "Horizontal"/"Vertical" or the arrow keys; Jump = button "Jump" or Space, Action = "Fire1" or Z, Run = "Fire2" or X, Pause = "Pause" or Escape.</summary>
    public class StandardInput : Input
    {
        static float Axis(string axis, KeyCode minus, KeyCode plus)
        {
            float v = UnityEngine.Input.GetAxisRaw(axis);
            return v != 0 ? v : (UnityEngine.Input.GetKey(plus) ? 1 : 0) - (UnityEngine.Input.GetKey(minus) ? 1 : 0);
        }

        static ButtonState Button(string button, KeyCode key) =>
            UnityEngine.Input.GetButtonDown(button) || UnityEngine.Input.GetKeyDown(key) ? ButtonState.DOWN :
            UnityEngine.Input.GetButtonUp(button) || UnityEngine.Input.GetKeyUp(key) ? ButtonState.UP :
            UnityEngine.Input.GetButton(button) || UnityEngine.Input.GetKey(key) ? ButtonState.HELD : ButtonState.NONE;

        static int Digital(float v) => v > 0.5f ? 1 : v < -0.5f ? -1 : 0;

        public override float HorizontalAxis => Axis("Horizontal", KeyCode.LeftArrow, KeyCode.RightArrow);
        public override int HorizontalAxisDigital => Digital(HorizontalAxis);
        public override ButtonState HorizontalAxisState => HorizontalAxisDigital != 0 ? ButtonState.HELD : ButtonState.NONE;
        public override float VerticalAxis => Axis("Vertical", KeyCode.DownArrow, KeyCode.UpArrow);
        public override int VerticalAxisDigital => Digital(VerticalAxis);
        public override ButtonState VerticalAxisState => VerticalAxisDigital != 0 ? ButtonState.HELD : ButtonState.NONE;
        /// <summary>
        /// The alternate axes are fixed at zero and never read a device. PlatformerPro can map them
        /// to a second stick.
        /// </summary>
        public override float AltHorizontalAxis => 0;
        public override int AltHorizontalAxisDigital => 0;
        public override ButtonState AltHorizontalAxisState => ButtonState.NONE;
        public override float AltVerticalAxis => 0;
        public override int AltVerticalAxisDigital => 0;
        public override ButtonState AltVerticalAxisState => ButtonState.NONE;
        public override ButtonState JumpButton => Button("Jump", KeyCode.Space);
        public override ButtonState ActionButton => Button("Fire1", KeyCode.Z);
        public override ButtonState RunButton => Button("Fire2", KeyCode.X);
        public override ButtonState PauseButton => Button("Pause", KeyCode.Escape);
        public override bool AnyKey => HorizontalAxisDigital != 0 || VerticalAxisDigital != 0 || JumpButton != ButtonState.NONE || ActionButton != ButtonState.NONE || RunButton != ButtonState.NONE;
        /// <summary>
        /// Forcing a button state does nothing here.
        /// </summary>
        public override void ForceButtonState(int index, ButtonState state) { }
        /// <summary>
        /// buttonIndex is ignored and every index gives the Action button. PlatformerPro keeps one
        /// state per configured action button.
        /// </summary>
        public override ButtonState GetActionButtonState(int buttonIndex) => ActionButton;
        /// <summary>
        /// KeyType here has only UP and DOWN, so this always returns "Vertical". PlatformerPro's
        /// KeyType also names left, right and the buttons.
        /// </summary>
        public override string GetAxisForType(KeyType type) => type == KeyType.UP || type == KeyType.DOWN ? "Vertical" : "Horizontal";
        /// <summary>
        /// Rebinding and saved input data are not supported here. Lookups give KeyCode.None, and
        /// loading, saving and setting return false without changing anything. PlatformerPro's
        /// StandardInput rebinds keys and stores the bindings.
        /// </summary>
        public override KeyCode GetKeyForType(KeyType type, int keyNumber) => KeyCode.None;
        public override bool LoadInputData(string dataName) => false;
        public override void LoadInputData(StandardInputData data) { }
        public override bool SaveInputData() => false;
        public override bool SetAxis(KeyType type, string axis, bool reverseAxis) => false;
        public override bool SetKey(KeyType type, KeyCode keyCode) => false;
        public override bool SetKey(KeyType type, KeyCode keyCode, int keyNumber) => false;
    }

    /// <summary>Keyboard and pad together; here the same engine input as StandardInput.</summary>
    public class MultiInput : StandardInput { }
}
