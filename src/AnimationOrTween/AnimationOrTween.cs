using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Direction that animation should play.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// The values are used as signs: -1 plays backward, 1 forward, and 0 switches direction.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Condition for disabling an object.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The values follow the sign of Direction, naming which finished direction disables the
		/// object.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// What happens when the animation is told to play in the forward direction.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}

	/// <summary>
	/// Condition that will trigger the tween.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
