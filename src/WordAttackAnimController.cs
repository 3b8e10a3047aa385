/*
 * Holds what the word attack animation states read through the machine: the word plane and label,
 * the cache and target path nodes, and the scale and rotation tween settings. Start builds the
 * three-node flight path and a chart of five states under one main state. It links the machine
 * back to this controller and starts it in the idle state. Update sends each frame's delta time to
 * the machine as an UpdateEvent. SetTargetTransform places the target node above a given transform
 * before a flight.
 */
using UnityEngine;
using System.Collections.Generic;

public class WordAttackAnimController : MonoBehaviour
{
    [SerializeField]
    [HideInInspector]
    private GameObject mWordPlane;
    public GameObject wordPlane
    {
        get
        {
            return mWordPlane;
        }
    }

    [SerializeField]
    [HideInInspector]
    private UILabel mWordLabel;
    public UILabel wordLabel
    {
        get
        {
            return mWordLabel;
        }
    }

    [HideInInspector]
    [SerializeField]
    private Transform mTargetTransform;
    public Transform targetTransform
    {
        get
        {
            return mTargetTransform;
        }
    }

    [SerializeField]
    [HideInInspector]
    private Transform mCacheTransform;
    public Transform cacheTransform
    {
        get
        {
            return mCacheTransform;
        }
    }

    [SerializeField]
    [HideInInspector]
    private float mFlyingTime = 1.0f;
    public float flyingTime
    {
        get 
        {
            return mFlyingTime;  
        }
    }

    [HideInInspector]
    [SerializeField]
    public Vector3 scale_flying_from = Vector3.one;

    [HideInInspector]
    [SerializeField]
    public Vector3 scale_flying_to = Vector3.one;

    [HideInInspector]
    [SerializeField]
    public AnimationCurve scale_flying_curve = new AnimationCurve (
        new Keyframe(0f,0f,0f,1f),
        new Keyframe(1f,1f,1f,0f)
    );

    [HideInInspector]
    [SerializeField]
    public Vector3 rotate_flying_from = Vector3.zero;

    [HideInInspector]
    [SerializeField]
    public Vector3 rotate_flying_to = Vector3.zero;

    /// <summary>
    /// Read by WordAnimLoadState as a count of 180-degree Z turns.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    public int rotate_flying_circle = 2;

    [HideInInspector]
    [SerializeField]
    public AnimationCurve rotate_flying_curve = new AnimationCurve (
        new Keyframe(0f,0f,0f,1f),
        new Keyframe(1f,1f,1f,0f)
    );

    /// <summary>
    /// Not serialized. It must be set before WordAnimLoadState is entered, which reads its text and
    /// transform.
    /// </summary>
    private UILabel mSrcLabel;
    public UILabel srcLabel
    {
        get
        {
            return mSrcLabel;
        }
        set
        {
            mSrcLabel = value;
        }
    }

    private WordAnimStateMachine mWordAnimFsm;

    public StateChart.IStateMachine<WordAnimStateMachine> wordAnimFsm
    {
        get
        {
            return mWordAnimFsm;
        }
    }

    private List<Transform> mPathNodeList = new List<Transform>();

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        // GetPathNodeList hands out this same list, so the flight uses the positions these
        // transforms have when it starts.
        mPathNodeList.Add(wordPlane.transform);
        mPathNodeList.Add(cacheTransform);
        mPathNodeList.Add(targetTransform);

        mWordAnimFsm = new WordAnimStateMachine();

        // The root state has no outer state; the other five are built with it as their outer
        // state.
        WordAnimMainState mainState = new WordAnimMainState(null);

        WordAnimIdleState idleState = new WordAnimIdleState(mainState);
        WordAnimLoadState loadState = new WordAnimLoadState(mainState);
        WordAnimFlyingState flyingState = new WordAnimFlyingState(mainState);
        WordAnimFixState fixState = new WordAnimFixState(mainState);
        WordAnimUnloadState unloadState =new WordAnimUnloadState(mainState);

        // Set before Init so the states can reach the controller through the machine.
        mWordAnimFsm.wordAnimController = this;

        mWordAnimFsm.Init(idleState);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateEvent evt = new UpdateEvent(Time.deltaTime);
        mWordAnimFsm.ProcessEvent(evt);
    }

    public List<Transform> GetPathNodeList()
    {
        return mPathNodeList;
    }

    public void SetTargetTransform(Transform target)
    {
        Renderer[] meshRenderers = target.gameObject.GetComponentsInChildren<Renderer>();
        Bounds targetBounds = new Bounds(Vector3.zero, Vector3.zero);
        foreach (Renderer renderer in meshRenderers)
        {
            Bounds rendererBounds = renderer.bounds;
            targetBounds.Encapsulate(rendererBounds.min);
            targetBounds.Encapsulate(renderer.bounds.max);
        }
        
        // Puts the target node at target's world position, then raises it 50 units on Y in its
        // local space.
        mTargetTransform.position = target.position;
        mTargetTransform.localPosition = mTargetTransform.localPosition + new Vector3(0, 50f, 0);
    }
}
