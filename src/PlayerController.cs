/*
 * Drives the on-screen movement and action buttons. Construct lays them out for phone or tablet,
 * wires each pointer callback and prepares a slide tween for their container. Left and right share
 * one held-navigation slot, and attack, jump and skill share one held-action slot, so pressing
 * another button in a group cancels the previous one. Press, release and cancel events go out
 * through Messenger only while a button is Active. SetShow animates the container and toggles
 * activity, and OnUpdate maps keys to the same pointer handlers.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController
{
	/// <summary>
	/// Each new instance replaces the static Instance, so only the most recently created controller
	/// is reachable through it.
	/// </summary>
	public PlayerController()
	{
		_instance = this;
	}

	public static PlayerController Instance
	{
		get
		{
			return _instance;
		}
	}

	public void Construct(ControlButton leftButton, ControlButton rightButton, ControlButton attackButton, ControlButton jumpButton, ControlButton skillButton)
	{
		this._leftButton = leftButton;
		this._rightButton = rightButton;
		this._attackButton = attackButton;
		this._jumpButton = jumpButton;
		this._skillButton = skillButton;
		// The left button's parent is the object that slides in and out.
		this._buttonContainer = this._leftButton.transform.parent;
		this.LayoutButtons();
		this._leftButton.Construct(ControlButtonType.Left, new Action<PointerType>(this.OnLeftPointer));
		this._rightButton.Construct(ControlButtonType.Right, new Action<PointerType>(this.OnRightPointer));
		this._attackButton.Construct(ControlButtonType.Attack, new Action<PointerType>(this.OnAttackPointer));
		this._jumpButton.Construct(ControlButtonType.Jump, new Action<PointerType>(this.OnJumpPointer));
		this._skillButton.Construct(ControlButtonType.Skill, new Action<PointerType>(this.OnSkillPointer));
		RectTransform component = this._buttonContainer.GetComponent<RectTransform>();
		Vector2 anchoredPosition = component.anchoredPosition;
		// ContainerOffsetY is -900, so an anchored y of 0 becomes -900 and the container starts
		// off screen below.
		anchoredPosition.y += PlayerController.ContainerOffsetY;
		component.anchoredPosition = anchoredPosition;
		// Tweens y from the shifted value back to the original (-900 to -900 - (-900) = 0) over
		// 0.3 s on unscaled time, so it still plays while Time.timeScale is 0.
		Tweener play = DOTween.To(delegate(float y)
		{
			anchoredPosition.y = y;
			component.anchoredPosition = anchoredPosition;
		}, anchoredPosition.y, anchoredPosition.y - PlayerController.ContainerOffsetY, 0.3f).SetEase(Ease.InBack).SetUpdate(true);
		this._containerTransition.Construct(play, false);
		this._holdingNavigationButton = null;
		this._holdingActionButton = null;
		this._isShowing = false;
		// _isActive starts true, so this call passes SetActive's change check and really disables
		// every button.
		this.SetActive(false);
	}

	private void LayoutButtons()
	{
		RectTransform component = this._leftButton.GetComponent<RectTransform>();
		RectTransform component2 = this._rightButton.GetComponent<RectTransform>();
		RectTransform component3 = this._attackButton.GetComponent<RectTransform>();
		RectTransform component4 = this._jumpButton.GetComponent<RectTransform>();
		RectTransform component5 = this._skillButton.GetComponent<RectTransform>();
		int num;
		int num2;
		int num3;
		int num4;
		int num5;
		int num6;
		int num7;
		int num8;
		// Tablet and phone use separate padding, spacing and touch-padding values from Configs.
		if (Helper.IsTablet())
		{
			num = Configs.TabletNavButtonsPaddingLeft;
			num2 = Configs.TabletNavButtonsPaddingBottom;
			num3 = Configs.TabletNavButtonsSpace;
			num4 = Configs.TabletActionButtonsPaddingRight;
			num5 = Configs.TabletActionButtonsPaddingBottom;
			num6 = Configs.TabletActionButtonsHSpace;
			num7 = Configs.TabletActionButtonsVSpace;
			num8 = Configs.TabletButtonsTouchPadding;
		}
		else
		{
			num = Configs.PhoneNavButtonsPaddingLeft;
			num2 = Configs.PhoneNavButtonsPaddingBottom;
			num3 = Configs.PhoneNavButtonsSpace;
			num4 = Configs.PhoneActionButtonsPaddingRight;
			num5 = Configs.PhoneActionButtonsPaddingBottom;
			num6 = Configs.PhoneActionButtonsHSpace;
			num7 = Configs.PhoneActionButtonsVSpace;
			num8 = Configs.PhoneButtonsTouchPadding;
		}
		component.SetBottomLeft(num, num2);
		// The right button follows the left one: left padding plus the left button's width plus
		// the nav spacing, e.g. 40 + 150 + 20 = 210.
		component2.SetBottomLeft(num + component.sizeDelta.x + (float)num3, num2);
		// Right-side offsets are negated for SetBottomRight. Attack sits left of jump by jump's
		// width plus the horizontal gap, and skill stacks above jump's top by the vertical gap.
		component4.SetBottomRight(-(float)num4, num5);
		component3.SetBottomRight(-(float)num4 - component4.sizeDelta.x - (float)num6, num5);
		component5.SetBottomRight(-(float)num4, component4.GetTop() + (float)num7);
		// Sides that face another button get half the gap between them, so two neighbours split
		// it; the other sides get the full touch padding.
		component.SetTouch(num8, num8, (float)num3 * 0.5f, num8);
		component2.SetTouch((float)num3 * 0.5f, num8, num8, num8);
		component3.SetTouch(num8, (float)num7 * 0.5f, (float)num6 * 0.5f, num8);
		component4.SetTouch((float)num6 * 0.5f, (float)num7 * 0.5f, num8, num8);
		component5.SetTouch(num8, num8, num8, (float)num7 * 0.5f);
	}

	/// <summary>
	/// Visits all five buttons in a fixed order.
	/// </summary>
	private void TraverseButtons(Action<ControlButton> callback)
	{
		callback(this._leftButton);
		callback(this._rightButton);
		callback(this._attackButton);
		callback(this._jumpButton);
		callback(this._skillButton);
	}

	public ControlButtonType HoldingNavigationButtonType
	{
		get
		{
			return this.GetHoldingButtonType(this._holdingNavigationButton);
		}
	}

	public ControlButtonType HoldingActionButtonType
	{
		get
		{
			return this.GetHoldingButtonType(this._holdingActionButton);
		}
	}

	/// <summary>
	/// A slot counts only while its button is still selected and active; otherwise the result is
	/// None, even if the slot is not cleared.
	/// </summary>
	private ControlButtonType GetHoldingButtonType(ControlButton holdingButton)
	{
		if (holdingButton != null && holdingButton.Selected && holdingButton.Active)
		{
			return holdingButton.ButtonType;
		}
		return ControlButtonType.None;
	}

	public void SetActive(bool active)
	{
		if (this._isActive != active)
		{
			this._isActive = active;
			if (active)
			{
				// Buttons are enabled first so that ResumeHoldingButtons sees them Active and can
				// broadcast.
				this.TraverseButtons(delegate(ControlButton button)
				{
					button.Active = active;
				});
				this.ResumeHoldingButtons();
			}
			else
			{
				// Holds are cancelled while the buttons are still Active, because CancelButton
				// broadcasts only for active buttons.
				this.CancelHoldingButtons();
				this.TraverseButtons(delegate(ControlButton button)
				{
					button.Active = active;
				});
			}
		}
	}

	public void SetShowButton(ControlButton button, bool show)
	{
		button.gameObject.SetActive(show);
		// Only the action slot is checked here; hiding a held navigation button leaves it held.
		if (!show && button == this._holdingActionButton)
		{
			this.CancelButton(button);
			this._holdingActionButton = null;
		}
	}

	public bool Showing
	{
		get
		{
			return this._isShowing;
		}
	}

	public void SetShow(bool show)
	{
		if (this._isShowing == show)
		{
			return;
		}
		this._isShowing = show;
		// Activity changes before the container starts moving, so buttons stop responding as soon
		// as the hide begins.
		this.SetActive(show);
		if (show)
		{
			this._containerTransition.Show();
		}
		else
		{
			this._containerTransition.Hide();
		}
	}

	/// <summary>
	/// Re-announces a held navigation button as pressed; a held action button gets no new event.
	/// </summary>
	private void ResumeHoldingButtons()
	{
		if (this._holdingNavigationButton != null && this._holdingNavigationButton.Selected && this._holdingNavigationButton.Active)
		{
			Messenger.Broadcast<ControlButtonType>(EventID.ControlButtonPressed, this._holdingNavigationButton.ButtonType);
		}
	}

	private void CancelHoldingButtons()
	{
		if (this._holdingNavigationButton != null)
		{
			this.CancelButton(this._holdingNavigationButton);
			this._holdingNavigationButton = null;
		}
		if (this._holdingActionButton != null)
		{
			this.CancelButton(this._holdingActionButton);
			this._holdingActionButton = null;
		}
	}

	/// <summary>
	/// Deselects without a release event. ControlButtonCanceled goes out only for an Active button,
	/// and an unselected button is left alone.
	/// </summary>
	private void CancelButton(ControlButton button)
	{
		if (button.Selected)
		{
			button.Selected = false;
			if (button.Active)
			{
				Messenger.Broadcast<ControlButtonType>(EventID.ControlButtonCanceled, button.ButtonType);
			}
		}
	}

	private void OnLeftPointer(PointerType type)
	{
		this.OnNavigationPointer(this._leftButton, type);
	}

	private void OnRightPointer(PointerType type)
	{
		this.OnNavigationPointer(this._rightButton, type);
	}

	private void OnAttackPointer(PointerType type)
	{
		this.OnActionPointer(this._attackButton, type);
	}

	private void OnJumpPointer(PointerType type)
	{
		this.OnActionPointer(this._jumpButton, type);
	}

	private void OnSkillPointer(PointerType type)
	{
		this.OnActionPointer(this._skillButton, type);
	}

	private void OnNavigationPointer(ControlButton navigationButton, PointerType type)
	{
		// Enter counts as a press for navigation, so sliding a finger from left to right switches
		// direction without lifting; action buttons respond to Down only.
		if (type == PointerType.Down || type == PointerType.Enter)
		{
			this.OnPressButton(navigationButton, ref this._holdingNavigationButton);
		}
		else if (type == PointerType.Up || type == PointerType.Exit)
		{
			this.OnReleaseButton(navigationButton, ref this._holdingNavigationButton);
		}
		else if (type == PointerType.Cancel)
		{
			this.OnCancelButton(navigationButton, ref this._holdingNavigationButton);
		}
	}

	private void OnActionPointer(ControlButton actionButton, PointerType type)
	{
		// Action input is dropped entirely while inactive, but navigation input is still tracked
		// and only its broadcasts depend on each button's Active flag.
		if (!this._isActive)
		{
			return;
		}
		if (type == PointerType.Down)
		{
			this.OnPressButton(actionButton, ref this._holdingActionButton);
		}
		else if (type == PointerType.Up || type == PointerType.Exit)
		{
			this.OnReleaseButton(actionButton, ref this._holdingActionButton);
		}
		else if (type == PointerType.Cancel)
		{
			this.OnCancelButton(actionButton, ref this._holdingActionButton);
		}
	}

	/// <summary>
	/// Pressing an already selected button does nothing. Otherwise the button held in the same
	/// group is cancelled first, so one button per group stays selected through this path.
	/// </summary>
	private void OnPressButton(ControlButton button, ref ControlButton holdingButton)
	{
		if (!button.Selected)
		{
			if (holdingButton != null)
			{
				this.CancelButton(holdingButton);
			}
			button.Selected = true;
			holdingButton = button;
			if (button.Active)
			{
				Messenger.Broadcast<ControlButtonType>(EventID.ControlButtonPressed, button.ButtonType);
			}
		}
	}

	/// <summary>
	/// The slot is cleared only if it still refers to this button, so releasing a button that is
	/// not held leaves another hold in place.
	/// </summary>
	private void OnReleaseButton(ControlButton button, ref ControlButton holdingButton)
	{
		if (button.Selected)
		{
			if (holdingButton == button)
			{
				holdingButton = null;
			}
			button.Selected = false;
			if (button.Active)
			{
				Messenger.Broadcast<ControlButtonType>(EventID.ControlButtonReleased, button.ButtonType);
			}
		}
	}

	private void OnCancelButton(ControlButton button, ref ControlButton holdingButton)
	{
		// The slot is cleared even if the button was not selected, and then CancelButton sends the
		// cancel event when it applies.
		if (holdingButton == button)
		{
			holdingButton = null;
		}
		this.CancelButton(button);
	}

	public void OnUpdate()
	{
		// Keys stand in for pointer Down and Up on the same handlers, so keyboard and touch share
		// the held slots.
		if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
		{
			this.OnLeftPointer(PointerType.Down);
		}
		if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow))
		{
			this.OnLeftPointer(PointerType.Up);
		}
		if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
		{
			this.OnRightPointer(PointerType.Down);
		}
		if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow))
		{
			this.OnRightPointer(PointerType.Up);
		}
		if (Input.GetKeyDown(KeyCode.J))
		{
			this.OnAttackPointer(PointerType.Down);
		}
		if (Input.GetKeyUp(KeyCode.J))
		{
			this.OnAttackPointer(PointerType.Up);
		}
		if (Input.GetKeyDown(KeyCode.Space))
		{
			this.OnJumpPointer(PointerType.Down);
		}
		if (Input.GetKeyUp(KeyCode.Space))
		{
			this.OnJumpPointer(PointerType.Up);
		}
		// Skill keys are read only while the skill button's GameObject is active, matching what
		// SetShowButton hides.
		if (this._skillButton.gameObject.activeSelf)
		{
			if (Input.GetKeyDown(KeyCode.Return))
			{
				this.OnSkillPointer(PointerType.Down);
			}
			if (Input.GetKeyUp(KeyCode.Return))
			{
				this.OnSkillPointer(PointerType.Up);
			}
		}
	}

	private ControlButton _leftButton;

	private ControlButton _rightButton;

	private ControlButton _attackButton;

	private ControlButton _jumpButton;

	private ControlButton _skillButton;

	/// <summary>
	/// The held button in each group, or null when none is held; press, release and cancel update
	/// them through ref parameters.
	/// </summary>
	private ControlButton _holdingNavigationButton;

	private ControlButton _holdingActionButton;

	private Transform _buttonContainer;

	/// <summary>
	/// Starts true so that Construct's SetActive(false) takes effect.
	/// </summary>
	private bool _isActive = true;

	private bool _isShowing;

	private ShowHideTransition _containerTransition = new ShowHideTransition();

	private static PlayerController _instance;

	/// <summary>
	/// A negative offset moves the container downward for its hidden position.
	/// </summary>
	private static readonly float ContainerOffsetY = -900f;
}
