/*
 * Runs an animated character as a state machine. Each frame the current BasicState's Update
 * returns a state id, and a different id swaps in a freshly created state object. Public methods
 * request transitions, and most of them act only from the idle state. Ragdoll mode turns off the
 * model's animation, hands its rigidbodies to physics, moves the panel sliders away, and lets the
 * mouse drag a body part through a spring-joined dummy. Recording and playback go through the
 * MusicController singleton, and sound requests go through the AudioController.
 */
using UnityEngine;
using System.Collections.Generic;
using AnimationOrTween;

public class Zombie : MonoBehaviour 
{
	private const float TIME_BEFORE_SLEEP = 30f;
	
	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static Zombie Instance;
	
	public Transform model;
	public Transform Head;
	public Transform dummy;
	public GameObject HitParticles;
	public GameObject ShootParticles;
	
	public AudioController AudioControllerScript;
    public UICheckbox RecButton;
    public GameObject PlayButton;
    public GameObject StopButton;
	
	public GameObject RagdollActivator;
	
	public GameObject Crack;
	
	public BasicState CurrentState
	{
		get
		{
			return currentState;
		}
	}
	
	public List<Rigidbody> RagdollRBs = new List<Rigidbody>();
	public List<Collider> RagdollCols = new List<Collider>();
	public List<SpringPosition> PanelSliders = new List<SpringPosition>();
	
	private GameObject tool;
	private GameObject effect;
	
	private bool isRagdoll = false;
	private bool isScrolling = false;
	private Vector3 prevPos = Vector3.zero;
	
	private Transform headParent;
	
	private BasicState currentState;
	
	public bool CanRec()
	{
		return currentState.id == BasicState.ST_IDLE;
	}
	
	void Awake()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		model = transform.FindChild("zombie");
		currentState = BasicState.CreateState(this, BasicState.ST_IDLE);

        TapjoyAndroid.init("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY", false);
    }
    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
		// Update runs before the ragdoll input checks, so a transition made here takes effect in
		// the same frame.
		int stateId = currentState.Update();
		if(stateId != currentState.id)
			ChangeState(stateId);
		if(currentState.id == BasicState.ST_RAGDOLL)
		{
			if(Input.GetMouseButtonDown(0))
			{
				RaycastHit hit;
				// Only colliders on layer 8 can be grabbed. The hit rigidbody becomes the
				// SpringJoint's connected body, so the spring pulls that limb toward the dummy.
				if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 10000, 1 << 8))
				{
					dummy.position = hit.point;
					dummy.GetComponent<SpringJoint>().connectedBody = hit.rigidbody;
					dummy.gameObject.SetActiveRecursively(true);
					isScrolling = true;
				}
			}
			if(Input.GetMouseButtonUp(0))
			{
				dummy.gameObject.SetActiveRecursively(false);						
				isScrolling = false;
			}
			// move dummy if mouse is pressed
			if(isScrolling)
			{
				RaycastHit hit;
				// Layer 9 serves as the drag surface. If the ray misses it, the dummy keeps its
				// last position.
				if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 10000, 1 << 9))
				{
					dummy.position = hit.point;
				}
			}
		}
    }
	
	/// <summary>
	/// When a start is refused outside idle, the checkbox is reset to unchecked so it does not show
	/// recording. Stopping acts only while listening, and then returns to idle.
	/// </summary>
	public void Rec(bool state)
	{
		if(state)
		{
            if (currentState.id == BasicState.ST_IDLE)
            {
                MusicController.Instance.StartRecording();
            }
            else
            {
				RecButton.isChecked = false;
			}
		}
		else
		{
			if(currentState.id == BasicState.ST_LISTENING)
            {
                MusicController.Instance.StopRecording();
				ChangeState(BasicState.ST_IDLE);
            }
		}
	}

    /// <summary>
    /// Only from idle. The play and stop buttons are swapped so that only one of them is active.
    /// </summary>
    public void Play()
    {
        if (currentState.id == BasicState.ST_IDLE)
        {
            MusicController.Instance.PlayRecording();
            PlayButton.SetActiveRecursively(false);
            StopButton.SetActiveRecursively(true);
        }
    }

    public void StopPlay()
    {
        // Reverses the button swap made by Play, but only while in the talking state.
        if (currentState.id == BasicState.ST_TALKING)
        {
            MusicController.Instance.StopPlaying();
            PlayButton.SetActiveRecursively(true);
            StopButton.SetActiveRecursively(false);
        }
    }
	
	public void Play(string soundName)
	{
		AudioControllerScript.Play(soundName);	
	}
	
	public void PlayRandom(string soundName)
	{
		AudioControllerScript.PlayRandom(soundName);	
	}
	
	public void PlayQueued(string soundName)
	{
		AudioControllerScript.PlayQueued(soundName);	
	}
	
	public void Stop()
	{
		AudioControllerScript.Stop();	
	}
	
	public void Feed()
	{
		if(currentState.id == BasicState.ST_IDLE)
		ChangeState(BasicState.ST_FOOD);
	}
	
	public void ShootAnim()
	{
		if(currentState.id == BasicState.ST_IDLE)
		ChangeState(BasicState.ST_SHOOT);
	}
	
	public void Sleep()
	{
		if(currentState.id == BasicState.ST_IDLE)
		ChangeState(BasicState.ST_SLEEP);
	}
	
	public void Walk()
	{
		if(currentState.id == BasicState.ST_IDLE)
		ChangeState(BasicState.ST_WALK);
	}
	
	public void Baseball()
	{
		if(currentState.id == BasicState.ST_IDLE)
		ChangeState(BasicState.ST_BASEBALL);
	}
	
	/// <summary>
	/// Unlike the other requests, this one has no idle check and interrupts whatever state is
	/// running.
	/// </summary>
	public void SwipeHead()
	{
		ChangeState(BasicState.ST_SWIPEHEAD);
	}

    public void ChestGame()
    {
        if (currentState.id == BasicState.ST_IDLE)
            ChangeState(BasicState.ST_CHEST);
    }
	
	/// <summary>
	/// isRagdoll decides the direction of the toggle, so the two paths below must keep it in step.
	/// </summary>
	public void Ragdoll()
	{
		if(isRagdoll)
			DeactivateRagdoll();
		else 
			ActivateRagdoll();
	}
	
	public void ActivateRagdoll()
	{
		// Moves the first four sliders 200 units left, right, up and down. The list needs at least
		// four entries or this throws.
		PanelSliders[0].target = new Vector3(-200, 0f, 0f);
		PanelSliders[1].target = new Vector3(200, 0f, 0f);
		PanelSliders[2].target = new Vector3(0, 200, 0f);
		PanelSliders[3].target = new Vector3(0, -200, 0f);
		PanelSliders.ForEach((p)=>{p.enabled = true;});
		
		RagdollActivator.active = false;
		ChangeState(BasicState.ST_RAGDOLL);
		// Animation must be off, or it would keep overriding the bone transforms that physics now
		// drives.
		model.animation.enabled = false;
		RagdollCols.ForEach((p) => p.enabled = true);
		RagdollRBs.ForEach((p) => {p.useGravity = true; p.isKinematic = false;});
		isRagdoll = true;
	}
	
	public void DeactivateRagdoll()
	{
		ChangeState(BasicState.ST_IDLE);
		RagdollCols.ForEach((p) => p.enabled = false);
		RagdollRBs.ForEach((p) => {p.useGravity = false; p.isKinematic = true;});
		// Physics has moved the model, so its local position and rotation are reset before
		// animation resumes.
		model.transform.localPosition = Vector3.zero;
		model.transform.rotation = Quaternion.identity;
		model.animation.enabled = true;
		isRagdoll = false;
		RagdollActivator.active = true;		
		// A zero target returns every slider to its rest position.
		PanelSliders.ForEach((p)=>{p.target = Vector3.zero; p.enabled = true;});
	}
	
	public void ChangeState(int stateId)
	{
		// CreateState may return null for an id it does not handle, and the character then falls
		// back to state 0, so currentState is never left null.
		currentState = BasicState.CreateState(this,stateId);
		if(currentState == null)
			currentState = BasicState.CreateState(this, BasicState.ST_IDLE);
	}
	
	public void BaseballHit()
	{
		// The particles spawn at a fixed world point, independent of where the character is.
		Instantiate(HitParticles, new Vector3(0.5f,3.4f,0f), Quaternion.identity);
		Crack.animation.Play();
	}
	
	public void Shoot()
	{
		Instantiate(ShootParticles, new Vector3(0f,3.4f,0f), Quaternion.identity);
	}
	
	public void ChestWin()
	{
		model.animation.CrossFade("chestWin");
		
	}
	
	public void ChestLoose()
	{
		model.animation.CrossFade("chestLoose");
	}
}
namespace AnimationOrTween
{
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
	};
	
	/// <summary>
	/// The sign encodes the direction: -1 reverse, 1 forward, 0 toggle.
	/// </summary>
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1, }
	public enum EnableCondition { DoNothing = 0, EnableThenPlay, }
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1, }
}
