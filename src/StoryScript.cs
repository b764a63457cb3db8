/*
 * Plays an intro cutscene as one DOTween sequence. A professor walks up to a machine and plays dog
 * animations. The machine then runs its action while a wolf grows into view. The wolf stands,
 * jumps, howls and walks off. Awake caches the animators, hides the wolf, wires the skip button
 * and registers for key events, and Start then builds and launches the sequence. Sequence
 * completion, the back key and the skip button all end in SkipStory, whose flag lets the stage
 * load run once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class StoryScript : MonoBehaviour, IKeyEventListener
{
	#region Variables
	[SerializeField]
	[Header ("Object Reference")]
	private Transform _professorTransform;

	[SerializeField]
	private Transform _machineTransform;

	[SerializeField]
	private Transform _wolfTransform;

	/// <summary>
	/// Found in Awake with GetComponentInChildren, so each referenced transform needs an Animator
	/// on itself or a descendant before the story is built.
	/// </summary>
	private Animator _professorAnimator;
	private Animator _machineAnimator;
	private Animator _wolfAnimator;

	/// <summary>
	/// Set by the first SkipStory call, so later calls from sequence completion, the back key or
	/// the button return without loading the stage again.
	/// </summary>
	private bool _isSkiped = false;

	[SerializeField]
	[Header ("Story Timing")]
	private float _storyDelay = 0.5f;
	[SerializeField]
	private float _walkInDuration = 2f;
	[SerializeField]
	private float _dogIdleDuration1 = 0.5f;
	[SerializeField]
	private float _sayDogDuration = 1f;
	[SerializeField]
	private float _dogIdleDuration2 = 0.5f;
	[SerializeField]
	private float _nemDogDelay = 0.5f;
	[SerializeField]
	private float _nemDogDuration = 1f;
	[SerializeField]
	private float _dogTransformDuration = 1f;
	[SerializeField]
	private float _wolfStartScale = 0.2f;
	[SerializeField]
	private float _wolfScaleDuration = 1f;
	[SerializeField]
	private float _wolfAppearDelay = 1.2f;
	[SerializeField]
	private float _wolfStandDuration = 1f;
	[SerializeField]
	private float _wolfJumpDuration = 1f;
	[SerializeField]
	private float _wolfHowlDelay = 0.5f;
	[SerializeField]
	private float _wolfHowlDuration = 1f;
	[SerializeField]
	private float _wolfDelayLeave = 0.5f;
	[SerializeField]
	private float _wolfLeaveDuration = 1f;

	/// <summary>
	/// Filled once in Awake by a recursive walk over the wolf hierarchy, and read only by
	/// SetWolfAlpha.
	/// </summary>
	private List<SpriteRenderer> _wolfSprites = new List<SpriteRenderer>();

	[SerializeField]
	[Header ("UI Reference")]
	private Button _btnSkip;
	#endregion

	#region Functions
	private void Awake ()
	{
		_professorAnimator = _professorTransform.GetComponentInChildren<Animator> ();
		_machineAnimator = _machineTransform.GetComponentInChildren<Animator> ();
		_wolfAnimator = _wolfTransform.GetComponentInChildren<Animator> ();

		// The wolf stays hidden until the OnStart of WolfScaleAppear shows it.
		_wolfTransform.SetShow (show: false);
		InitUI ();
		GetWolfSprite (_wolfTransform);
		KeyManager.AddListener (this);
	}

	private void Start ()
	{
		StartStory ();
	}

	/// <summary>
	/// Killing every tween here stops callbacks that would otherwise touch these animators and
	/// transforms after this object is gone.
	/// </summary>
	private void OnDestroy ()
	{
		KeyManager.RemoveListener (this);
		DOTween.KillAll ();
	}

	#region Update Key
	public void OnUpdateKey ()
	{
		if (KeyManager.BackPressed)
		{
			SkipStory ();
		}
	}
	#endregion

	#region Story
	private void StartStory ()
	{
		// DogTransform and WolfScaleAppear are joined to NemDog, so all three start at the same
		// sequence position. The later appends wait for that group to end. The outer delay holds
		// back the whole story by _storyDelay, and completion goes to SkipStory, which loads the
		// stage.
		Sequence sequence = DOTween.Sequence ();
		sequence.Append (WalkIn ());
		sequence.Append (DogIdle1 ());
		sequence.Append (SayDog ());
		sequence.Append (DogIdle2 ());
		sequence.Append (NemDog ());
		sequence.Join (DogTransform ());
		sequence.Join (WolfScaleAppear ());
		sequence.Append (WolfStand ());
		sequence.Append (WolfJump ());
		sequence.Append (WolfHowl ());
		sequence.Append (WolfLeave ());
		sequence.SetDelay (_storyDelay);
		sequence.OnComplete (SkipStory);
	}

	private Tween WalkIn ()
	{
		// The target x is read when the sequence is built, so the professor stops 2.5 units to the
		// right of the machine's position at that moment. The walk clip runs at double speed and
		// is reset to 1 on arrival.
		Tween tween = _professorTransform
			.DOMoveX (_machineTransform.position.x + 2.5f, _walkInDuration)
			.OnStart (() =>
			{
				_professorAnimator.Play (HashDictionary.WalkDog);
				_professorAnimator.speed = 2f;
			})
			.OnComplete (() =>
			{
				_professorAnimator.Play (HashDictionary.NormalDog);
				_professorAnimator.speed = 1f;
			})
			.SetEase (Ease.Linear);

		return tween;
	}

	private Tween DogIdle1 ()
	{
		// Passes _dogIdleDuration1 and a callback that switches the professor to the SayDog clip.
		Tween tween = gameObject.DelayCall (_dogIdleDuration1, () =>
		 {
			 _professorAnimator.Play (HashDictionary.SayDog);
		 });

		return tween;
	}

	private Tween SayDog ()
	{
		Tween tween = gameObject.DelayCall (_sayDogDuration, () =>
		{
			_professorAnimator.Play (HashDictionary.NormalDog);
		});

		return tween;
	}

	private Tween DogIdle2 ()
	{
		Tween tween = gameObject.DelayCall (_dogIdleDuration2, () =>
		{

		});

		return tween;
	}

	private Tween NemDog ()
	{		
		// The speed is the clip length divided by the wanted duration, so the clip fills that
		// time: a 2 s clip over 1 s plays at speed 2. A zero duration gives an infinite speed.
		float nemDogSecond = _professorAnimator.GetLength ("NemDog");
		float speed = nemDogSecond / _nemDogDuration;
		Tween tween = gameObject.DelayCall (_nemDogDuration, () =>
		{
			_professorAnimator.Play (HashDictionary.Normal);
			_professorAnimator.speed = 1f;
		})
			.OnStart (() =>
			{
				_professorAnimator.Play (HashDictionary.NemDog);
				_professorAnimator.speed = speed;
			});

		return tween;
	}

	private Tween DogTransform ()
	{
		// Same stretching rule as NemDog, applied to the machine's Action clip. The callback is
		// empty, so all this step does is the OnStart, after _nemDogDelay.
		float actionSecond = _machineAnimator.GetLength ("Action");
		float speed = actionSecond / _dogTransformDuration;
		Tween tween = gameObject.DelayCall (_dogTransformDuration, () =>
		{

		})
			.OnStart (() =>
			{
				_machineAnimator.Play (HashDictionary.Action);
				_machineAnimator.speed = speed;
			})
			.SetDelay (_nemDogDelay);

		return tween;
	}

	private Tweener WolfScaleAppear ()
	{
		// Applied at once while the sequence is built, so the wolf is already small while hidden.
		// Scale x then moves from 0.2 to -1, crossing zero, so the wolf ends mirrored. OutBack
		// overshoots before settling.
		_wolfTransform.SetScaleXY (_wolfStartScale, _wolfStartScale);
		Tweener tween = _wolfTransform
			.DOScale (new Vector3 (-1f, 1f, 1f), _wolfScaleDuration)
			.OnStart (() =>
			{
				_wolfTransform.SetShow (show: true);
			})
			.SetEase (Ease.OutBack)
			.SetDelay (_wolfAppearDelay);

		return tween;
	}

	private Tween WolfStand ()
	{
		Tween tween = gameObject.DelayCall (_wolfStandDuration, () =>
		{

		})
			.OnStart (() =>
			{
				_wolfAnimator.Play (HashDictionary.Stand);
			});

		return tween;
	}

	private Tween WolfJump ()
	{
		// The target is taken from the wolf's position at build time. Earlier steps only scale the
		// wolf, so this is also where the jump begins: 4.2 left, 0.3 down, one arc of height 3.7.
		Tween tween = _wolfTransform
			.DOJump (_wolfTransform.position + Vector3.left * 4.2f + Vector3.down * 0.3f, 3.7f, 1, _wolfJumpDuration)
			.OnStart (() =>
			{
				_wolfAnimator.Play (HashDictionary.Jump);
			})
			.OnComplete (() =>
			{
				_wolfAnimator.Play (HashDictionary.Stand);
			})
			.SetEase (Ease.Linear);

		return tween;
	}

	private Tween WolfHowl ()
	{
		Tween tween = gameObject.DelayCall (_wolfHowlDuration, () =>
		{

		})
			.OnStart (() =>
			{
				_professorAnimator.Play (HashDictionary.Smile);
				_wolfAnimator.Play (HashDictionary.Idle);
			})
			.SetDelay (_wolfHowlDelay);

		return tween;
	}

	private Tween WolfLeave ()
	{
		// The destination is also computed at build time from the original position, not from the
		// jump's landing point. From the landing spot at (-4.2, -0.3) it therefore moves a further
		// 10.8 left with no vertical change.
		Tween tween = _wolfTransform
			.DOMove (_wolfTransform.position + Vector3.left * 15f + Vector3.down * 0.3f, _wolfLeaveDuration)
			.OnStart (() =>
			{
				_wolfAnimator.Play (HashDictionary.WalkAttack);
			})
			.SetDelay (_wolfDelayLeave)
			.SetEase (Ease.Linear);

		return tween;
	}

	private void SkipStory ()
	{
		if (_isSkiped)
		{
			return;
		}
		_isSkiped = true;
		// Tweens are killed before loading, so nothing in the cutscene keeps running into the
		// stage.
		DOTween.KillAll ();

		StageSelection.PlayStage (1, 1);
	}

	/// <summary>
	/// Depth-first walk that adds the SpriteRenderer of the target and of every descendant.
	/// GetChild also returns inactive children, so hidden parts are included.
	/// </summary>
	private void GetWolfSprite (Transform target)
	{
		var spriteRenderer = target.GetComponent<SpriteRenderer> ();
		if (spriteRenderer != null)
		{
			_wolfSprites.Add (spriteRenderer);
		}
		if (target.childCount > 0)
		{
			for (int i = 0; i < target.childCount; i++)
			{
				GetWolfSprite (target.GetChild (i));
			}
		}
	}

	private void SetWolfAlpha (float alpha)
	{
		for (int i = 0; i < _wolfSprites.Count; i++)
		{
			// Replaces the whole color with white plus the given alpha, so any tint on the sprites
			// is lost.
			_wolfSprites[i].color = new Color (1f, 1f, 1f, alpha);
		}
	}
	#endregion

	#region UI
	private void InitUI ()
	{
		_btnSkip.onClick.AddListener (OnClickSkip);
	}

	private void OnClickSkip ()
	{
		SoundManager.PlaySound (SoundID.ButtonClick);
		// Disabling the button stops repeat clicks from playing the sound again; SkipStory's flag
		// separately guards the load.
		_btnSkip.interactable = false;
		SkipStory ();
	}
	#endregion
	#endregion
}
