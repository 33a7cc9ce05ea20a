/*
 * Represents one pool slot. It holds a TileModel, shows its background colour, power text and a
 * pooled animation object, and reacts to clicks, hover and description requests. Setting TileModel
 * returns the previous animation object to the pooler and fetches one for the new model, and the
 * layering methods place background, animation and text at fixed z depths. A locked button keeps
 * its display but ignores clicks.
 */
using UnityEngine;
using TMPro;
using System.Collections;

public class PoolTileButton : MonoBehaviour
{
    [SerializeField]
    private AnimationTilesObjectPooler m_AnimationPooler;
    [SerializeField]
    private SpriteRenderer m_Background;
    [SerializeField]
    private Transform m_BackgroundTranform;
    [SerializeField]
    private Transform m_Animation;
    public Transform m_Transform;
    [SerializeField]
    private GameObject m_AnimationObject;
    [SerializeField]
    private Color m_Highlightoffset = new Color(0.1f, 0.1f, 0.1f, 0f);
    [SerializeField]
    private TileModel m_TileModel;
    [SerializeField]
    private DialogDescription m_DescriptionWindow;
    [SerializeField]
    private Vector3 AnimationPosition;
    [SerializeField]
    private GameEvent m_ButtonEvent;
    [SerializeField]
    private TextMeshPro m_PowerText;
    [SerializeField]
    private Transform m_Boarder;
    [SerializeField]
    public SpriteRenderer m_BigBoarder;
    [SerializeField]
    private bool m_Locked;
    [SerializeField]
    private AudioGameSound m_SoundHandler;

    /// <summary>
    /// Resting depths: the background sits at z 0, the animation at -2 and the power text at -5,
    /// raised 0.47 in y.
    /// </summary>
    private Vector3 AnimationReset = new Vector3(0, 0, -2);
    private Vector3 PowerReset = new Vector3(0, 0.47f, -5);

    public Transform BackgroundTransform
    {
        get
        {
            return m_BackgroundTranform;
        }
    }

    public Transform AnimationTransform
    {
        get
        {
            return m_AnimationObject.transform;
        }
    }

    public bool IsLocked
    {
        get
        {
            return m_Locked;
        }
    }

    public void Lock()
    {
        m_Locked = true;
    }

    public void Unlock()
    {
        m_Locked = false;
    }

    /// <summary>
    /// Returns the animation object to the pooler and clears the model and the object reference.
    /// </summary>
    public void Clean()
    {
        m_AnimationPooler.ReleasePooledObject(m_TileModel, m_AnimationObject);
        // Nulling the reference stops the TileModel setter from releasing the same object a second
        // time.
        m_AnimationObject = null;
        m_TileModel = null;
    }

    public TileModel TileModel
    {
        get { return m_TileModel; }
        set
        {
            if (m_AnimationObject != null)
            {
                // The old model is passed with its object, so the pooler receives the pair that
                // GetPooledAnimation handed out.
                m_AnimationPooler.ReleasePooledObject(m_TileModel, m_AnimationObject);
            }
            
            m_TileModel = value;

            // Assigning null only clears the model; no new animation object is fetched.
            if (m_TileModel != null)
            {
                // The background material's current alpha is kept, so swapping models does not
                // change how transparent the button looks.
                float transparency = m_Background.material.color.a;
                Color tempColor;

                tempColor = m_TileModel.BackgroundColorOnPool.Value;
                tempColor.a = transparency;
                m_Background.color = tempColor;

                m_AnimationObject = m_AnimationPooler.GetPooledAnimation(m_TileModel);
                m_AnimationObject.transform.parent = m_Animation;
                // Parented under m_Animation at its origin; AnimationResetPosition below then
                // moves it to the resting depth of -2.
                m_AnimationObject.transform.localPosition = Vector3.zero;

                SpriteRenderer[] renderersAnimations = m_AnimationObject.GetComponentsInChildren<SpriteRenderer>();
                for(int i=0;i<renderersAnimations.Length;i++)
                {
                    // The same alpha is applied to every sprite in the animation so it matches the
                    // background.
                    tempColor = renderersAnimations[i].material.color;
                    tempColor.a = transparency;
                    renderersAnimations[i].material.color = tempColor;
                }


                m_PowerText.text = m_TileModel.DefaultPowerText;
                AnimationResetPosition();
            }
        }
    }

    public void UpdateTextPower()
    {
        // Rereads the text from the current model; this needs a model to be assigned.
        m_PowerText.text = m_TileModel.DefaultPowerText;
    }

    public void ReleaseBoarder()
    {
        if (m_Boarder != null)
        {
            // Detaches the border so it no longer follows the button's transform.
            m_Boarder.parent = null;
        }       
    }
    
    public void AnimationResetPosition()
    {
        // This requires an animation object, so it must only run after a model has been assigned.
        m_AnimationObject.transform.localPosition = AnimationReset;
        m_AnimationObject.transform.localScale = Vector3.one;
        BackgroundTransform.localPosition = Vector3.zero;
        m_PowerText.transform.localPosition = PowerReset;
        if (m_BigBoarder) {
            m_BigBoarder.enabled = false;
        }
    }
    public void AnimationRenderFrontLayer()
    {
        // Keeps the background's x and y but sets z to -6, the animation to -8 and the text to -11
        // at y 0.47. All three end up in front of the resting depths of 0, -2 and -5.
        Vector3 position = BackgroundTransform.localPosition;
        position.z = -6;
        BackgroundTransform.localPosition = position;
        position.z = position.z - 2;
        AnimationTransform.localPosition = position;
        position.z = position.z - 3;
        position.y = PowerReset.y;
        m_PowerText.transform.localPosition = position;
    }

    public void OnMouseClickObject()
    {
        if (!IsLocked)
        {
            // Locked buttons, which the client controller sets for slots 3 and above, skip the
            // sound, the event and the border.
            m_SoundHandler.PlayClick();
            m_ButtonEvent.Raise();
            if (m_BigBoarder)
            {
                m_BigBoarder.enabled = true;
                // The border copies the background colour, which includes the hover highlight when
                // the pointer is over the button.
                m_BigBoarder.color = m_Background.color;
            }
        }
    }
    private IEnumerator DelayForFollowingFrame()
    {
        // Waits a fixed 0.2 seconds before showing the description.
        yield return new WaitForSeconds(0.2f);
        m_DescriptionWindow.WriteTextWithFade(m_TileModel);
    }
    public void ShowDescription()
    {
        StartCoroutine(DelayForFollowingFrame());
    }

    void OnMouseOverObject()
    {
        Highlight(true);
    }
    void OnMouseExitObject()
    {
        Highlight(false);
    }

    void Highlight(bool isEnable)
    {
        // Enter adds the offset and exit subtracts it, so a matched pair restores the colour; the
        // default offset is 0.1 on each RGB channel and 0 on alpha.
        m_Background.color = isEnable ? m_Background.color + m_Highlightoffset : m_Background.color - m_Highlightoffset;
    }
}
