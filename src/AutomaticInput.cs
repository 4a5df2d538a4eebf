/*
 * Feeds the platformer scripted input driven by one field, currentKey, so setting it simulates a
 * single key held at a time. Direction keys map to full-deflection axes with a HELD axis state.
 * Jump reports DOWN while selected, Action and Run report HELD, and the alternate axes and pause
 * stay idle. AnyKey is true whenever currentKey is anything but None.
 */
using PlatformerPro;
using System;
using UnityEngine;

public class AutomaticInput : PlatformerPro.Input
{
	public AutomaticInputKey currentKey;

	/// <summary>
	/// Right gives 1, Left gives -1 and any other key gives 0, so no partial tilt can be produced.
	/// </summary>
	public override float HorizontalAxis => currentKey == AutomaticInputKey.Right ? 1 : (currentKey == AutomaticInputKey.Left ? -1 : 0);
	public override int HorizontalAxisDigital => currentKey == AutomaticInputKey.Right ? 1 : (currentKey == AutomaticInputKey.Left ? -1 : 0);
	public override ButtonState HorizontalAxisState => (currentKey == AutomaticInputKey.Right || currentKey == AutomaticInputKey.Left) ? ButtonState.HELD : ButtonState.NONE;

	public override float VerticalAxis => currentKey == AutomaticInputKey.Up ? 1 : (currentKey == AutomaticInputKey.Down ? -1 : 0);

	public override int VerticalAxisDigital => currentKey == AutomaticInputKey.Up ? 1 : (currentKey == AutomaticInputKey.Down ? -1 : 0);

	public override ButtonState VerticalAxisState => (currentKey == AutomaticInputKey.Up || currentKey == AutomaticInputKey.Down) ? ButtonState.HELD : ButtonState.NONE;

	public override float AltHorizontalAxis => 0;

	public override int AltHorizontalAxisDigital => 0;

	public override ButtonState AltHorizontalAxisState => ButtonState.NONE;

	public override float AltVerticalAxis => 0;

	public override int AltVerticalAxisDigital => 0;

	public override ButtonState AltVerticalAxisState => ButtonState.NONE;

	/// <summary>
	/// Jump reports DOWN rather than HELD for as long as currentKey stays Jump, so readers checking
	/// for DOWN see it on every poll while it stays selected.
	/// </summary>
	public override ButtonState JumpButton => (currentKey == AutomaticInputKey.Jump) ? ButtonState.DOWN : ButtonState.NONE;

	public override ButtonState ActionButton => (currentKey == AutomaticInputKey.Action) ? ButtonState.HELD : ButtonState.NONE;

	public override ButtonState RunButton => (currentKey == AutomaticInputKey.Run) ? ButtonState.HELD : ButtonState.NONE;

	public override ButtonState PauseButton => ButtonState.NONE;

	public override bool AnyKey => currentKey != AutomaticInputKey.None;

	public void ForceButtonState(AutomaticInputKey key, ButtonState state)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The integer index is cast straight to AutomaticInputKey, so it must follow that enum's
	/// numbering.
	/// </summary>
	public override void ForceButtonState(int index, ButtonState state)
	{
		ForceButtonState((AutomaticInputKey)index, state);
	}

	/// <summary>
	/// Every button index answers with the same Action state.
	/// </summary>
	public override ButtonState GetActionButtonState(int buttonIndex)
	{
		return ActionButton;
	}

	public override string GetAxisForType(KeyType type)
	{
		throw new NotImplementedException();
	}

	public override KeyCode GetKeyForType(KeyType type, int keyNumber)
	{
		throw new NotImplementedException();
	}

	public override bool LoadInputData(string dataName)
	{
		throw new NotImplementedException();
	}

	public override void LoadInputData(StandardInputData data)
	{
		throw new NotImplementedException();
	}

	public override bool SaveInputData()
	{
		throw new NotImplementedException();
	}

	public override bool SetAxis(KeyType type, string axis, bool reverseAxis)
	{
		throw new NotImplementedException();
	}

	public override bool SetKey(KeyType type, KeyCode keyCode)
	{
		throw new NotImplementedException();
	}

	public override bool SetKey(KeyType type, KeyCode keyCode, int keyNumber)
	{
		throw new NotImplementedException();
	}
}
