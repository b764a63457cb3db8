/*
 * Drives a laser made of a ray and two diodes through off, fade-in, on and fade-out phases by
 * swapping the per-frame _updateCallback. _state is the requested mode: On and Off are held, while
 * Auto cycles on timers. Activation callbacks or ForceDeactive change _state, and the current
 * phase reacts on its next Update. The collider is enabled only once the laser is fully on.
 * Construct must run first, since it finds the collider and sets the starting phase.
 */
using UnityEngine;

public class LaserController : MonoBehaviour, IActiveListener
{
	private static readonly float MinAlpha = 0f;
	private static readonly float DiodeOffset = 0.3f;
	private static readonly float TransitionDuration = 0.1f;
	private static readonly float MaxAlpha = 1f;
	
	[SerializeField] private float _frameDuration = 0.08f; // Change sprite
	
	[SerializeField] private float _offDuration = 1; // Time to turn on

	[SerializeField] private float _rayDelay = 1; // Time to wait before turning on
	[SerializeField] private float _onDuration = 1; // Time to turn off
	
	[SerializeField] private LaserRay _ray;
	[SerializeField] private LaserDiode _diode1;
	[SerializeField] private LaserDiode _diode2;
	[SerializeField] private LaserState _state;

	private System.Action _updateCallback = () => { };
	private Collider2D _collider;
	private float _time;

	private LerpHelper<float> _lerpHelper = new LerpHelper<float>();

	private LaserState _prevState = LaserState.Off;

	public void Construct(LaserState state, float length, bool isHorizontal, int sortingOrder)
	{
		_state = state;
		// Both diodes start from the first tile's centre. One is then moved along the axis to
		// DiodeOffset and the other to DiodeOffset short of length, so a length of 4 gives 0.3 and
		// 3.7.
		Vector3 position = new Vector3(0.5f * Configs.TileWidth, -0.5f * Configs.TileHeight);
		Vector3 position1 = position;
		_ray.transform.localPosition = position;

		if (isHorizontal)
		{
			position.x = DiodeOffset;
			position1.x = length - DiodeOffset;
		}
		else
		{
			position.y = -DiodeOffset;
			position1.y = -length + DiodeOffset;
		}

		_diode1.transform.localPosition = position;
		_diode2.transform.localPosition = position1;
		
		// The ray is one tile shorter than the laser length along its axis.
		_ray.Construct(isHorizontal ? length - Configs.TileWidth : length - Configs.TileHeight, _frameDuration, sortingOrder);
		_diode1.Construct(_frameDuration, sortingOrder + 1);
		_diode2.Construct(_frameDuration, sortingOrder + 1);

		if (!isHorizontal)
		{
			Quaternion rotation = Quaternion.Euler(0, 0, -90);
			_ray.transform.localRotation = rotation;
			_diode1.transform.localRotation = rotation;
			_diode2.transform.localRotation = rotation;
		}

		// The collider comes from this object or a parent, and one must exist because it is used
		// directly here.
		_collider = GetComponentInParent<Collider2D>();
		_collider.enabled = false;

		if (_state == LaserState.On)
		{
			SetAlpha(MaxAlpha);
			SetShow(true);
			
			// On state, no transition
			OnOn();
		}
		else
		{
			SetAlpha(MinAlpha);
			
			// Off state, no transition
			OnOff();
		}
	}

	private float GetAlpha()
	{
		return _diode1.GetAlpha();
	}

	private void SetAlpha(float a)
	{
		_diode1.SetAlpha(a);
		_diode2.SetAlpha(a);
		_ray.SetAlpha(a);
	}
	
	private void SetShow(bool show)
	{
		_diode1.SetShowOn(show);
		_diode2.SetShowOn(show);
		_ray.SetShow(show);
	}

	private float GetDuration(float startAlpha, float endAlpha)
	{
		// Duration scales with the alpha distance: going from 0.4 to 1 takes 0.6 of
		// TransitionDuration, which is 0.06 seconds.
		return Mathf.Abs((endAlpha - startAlpha) / (MaxAlpha - MinAlpha)) * TransitionDuration;
	}
	
	private void ConstructLerp(float startAlpha, float endAlpha)
	{
		// A negative startAlpha, which is the default, means the fade starts from the diodes'
		// current alpha.
		if (startAlpha < 0)
		{
			startAlpha = GetAlpha();
		}

		_lerpHelper.Construct(startAlpha, endAlpha, GetDuration(startAlpha, endAlpha));
	}

	private void Update()
	{
		_updateCallback();
	}

	private void SetUpdate(System.Action updateCallback)
	{
		// Every phase change resets _time, so each timed phase counts from zero.
		_time = 0;
		_updateCallback = updateCallback;
	}

	private void OnOff()
	{
		// Hide off diodes
		SetShow(false);
		SetUpdate(UpdateOff);
	}

	private void UpdateOff()
	{
		// Change state when off
		if (_state == LaserState.On)
		{
			// When On is requested, everything fades in at once. In Auto, after _offDuration the
			// diodes fade in first and the ray waits for _rayDelay, unless _rayDelay is zero.
			OnShow(MinAlpha);
		}
		else if (_state == LaserState.Auto)
		{
			_time += Time.deltaTime;
			if (_time >= _offDuration)
			{
				// Change state after a while
				OnShow(MinAlpha, _rayDelay > 0);
			}
		}
	}

	private void OnShow(float startAlpha = -1, bool delayRay = false)
	{
		// Show diodes anyway
		_diode1.SetShowOn(true);
		_diode2.SetShowOn(true);
		
		// Check show or hide ray
		_ray.SetShow(!delayRay);

		// Construct lerp for current alpha or min alpha
		ConstructLerp(startAlpha, MaxAlpha);
		
		if (delayRay)
		{
			SetUpdate(UpdateShowDiodes);
		}
		else
		{
			SetUpdate(UpdateShow);
		}
	}

	private void UpdateShow()
	{
		float a = _lerpHelper.Update(Time.deltaTime);
		SetAlpha(a);
		
		// Transition
		if (_state == LaserState.Off)
		{
			// A switch to Off mid-fade reverses from the current alpha, so there is no jump; Auto
			// keeps fading in.
			OnHide(a);
		}
		else if (_lerpHelper.IsFinished())
		{
			OnOn();
		}
	}

	private void UpdateShowDiodes()
	{
		// Show diodes first, the ray is delayed
		float a = _lerpHelper.Update(Time.deltaTime);
		_diode1.SetAlpha(a);
		_diode2.SetAlpha(a);
		
		// Transition
		if (_state == LaserState.Off)
		{
			OnHide(a);
		}
		else if (_state == LaserState.On)
		{
			// Forcing On while only the diodes are lit restarts as a full fade-in with the ray
			// shown, starting from the diodes' alpha.
			OnShow(a);
		}
		else if (_lerpHelper.IsFinished())
		{
			// Once the diodes reach full alpha, the ray waits _rayDelay before it fades in.
			SetUpdate(UpdateDelayRay);
		}
	}

	private void UpdateDelayRay()
	{
		if (_state == LaserState.Off)
		{
			OnHide();
		}
		else if (_state == LaserState.On)
		{
			OnShow();
		}
		else
		{
			// State unchanged
			_time += Time.deltaTime;
			if (_time >= _rayDelay)
			{
				// Show ray and turn on ray, diodes already on
				_ray.SetShow(true);
				// The ray starts at zero alpha because it was hidden while the diodes faded in.
				_ray.SetAlpha(MinAlpha);
				ConstructLerp(MinAlpha, MaxAlpha);
				SetUpdate(UpdateShowRay);
			}
		}
	}

	private void UpdateShowRay()
	{
		float a = _lerpHelper.Update(Time.deltaTime);
		_ray.SetAlpha(a);

		// Transition
		if (_state == LaserState.Off)
		{
			OnHide(a);
		}
		else if (_state == LaserState.On)
		{
			OnShow(a);
		}
		else if (_lerpHelper.IsFinished())
		{
			OnOn();
		}
	}

	private void OnOn()
	{
		// Can beam
		_collider.enabled = true;
		SetUpdate(UpdateOn);
	}

	private void UpdateOn()
	{
		// Change state when on
		if (_state == LaserState.Off)
		{
			OnHide();
		}
		else if (_state == LaserState.Auto)
		{
			_time += Time.deltaTime;
			// In Auto, the laser stays on for _onDuration and then fades out.
			if (_time >= _onDuration)
			{
				// Change state after a while
				OnHide();
			}
		}
	}

	private void OnHide(float startAlpha = -1)
	{
		// Cannot beam
		_collider.enabled = false;
		ConstructLerp(startAlpha, MinAlpha);
		SetUpdate(UpdateHide);
	}

	private void UpdateHide()
	{
		float a = _lerpHelper.Update(Time.deltaTime);
		SetAlpha(a);

		// Transition
		if (_state == LaserState.On)
		{
			// A fade-out reverses into a fade-in if On is requested; an Auto request is not picked
			// up until the laser is fully off.
			OnShow(a);
		}
		else if (_lerpHelper.IsFinished())
		{
			OnOff();
		}
	}

	void IActiveListener.OnActive()
	{
		if (_state == LaserState.Off)
		{
			// Reactivation restores the mode saved at deactivation, or On if none was saved,
			// because _prevState starts as Off.
			_state = _prevState != LaserState.Off ? _prevState : LaserState.On;
		}
	}

	void IActiveListener.OnDeactive()
	{
		if (_state != LaserState.Off)
		{
			// The current mode is saved so that OnActive can restore it.
			_prevState = _state;
			_state = LaserState.Off;
		}
	}

	public void ForceDeactive()
	{
		if (_state != LaserState.Off)
		{
			_prevState = _state;
			_state = LaserState.Off;
			// Unlike OnDeactive, this skips the fade: the collider turns off and alpha drops to
			// zero at once.
			_collider.enabled = false;
			SetAlpha(MinAlpha);
			
			// Off state, no transition
			OnOff();
		}
	}
}
