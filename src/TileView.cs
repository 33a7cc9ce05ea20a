/*
 * Draws one board cell from its RuntimeTile: power text, background colour and a pooled animation
 * object. It animates bounces, fly-ins and score moves with LeanTween. Assigning RuntimeTile first
 * returns the old animation to the pool, then UpdateViewData refreshes the text and fetches a new
 * animation. ColorBackground reapplies any active highlight, and ColorBeforeTarget keeps the
 * colour that targeting restores. Abomination tiles also get the hand-coded countdown pulse
 * through AnimateIdle.
 */
using TMPro;
using UnityEngine;

public class TileView : MonoBehaviour
{
	[SerializeField]
	TextMeshPro m_PowerText;
	[SerializeField]
	TextMeshPro m_BoarderPowerText;
	[SerializeField]
	TextMeshPro m_BoardPosition;
	[SerializeField]
	SpriteRenderer m_Background;
	[SerializeField]
	Transform m_Animation;
	[SerializeField]
	GameObject m_AnimationObject;
	[SerializeField]
	Transform m_MyBoarder;
	[SerializeField]
	Animator m_Animator;
	[SerializeField]
	public AnimationTilesObjectPooler m_AnimationPooler;
	[SerializeField]
	CubicCoordinates m_HexCoordinate;
	/// <summary>
	/// Added to or taken from the background for highlighting; alpha is 0, so transparency stays
	/// the same.
	/// </summary>
	[SerializeField]
	Color m_Highlightoffset = new Color(0.1f, 0.1f, 0.1f, 0f);
	
	[SerializeField]
	protected PaletteOfColors m_ColorPallete;
	[SerializeField]
	RuntimeTile m_RuntimeTile;
	[SerializeField]
	ParticleSystem m_PurpleParticleSystem;
	[SerializeField]
	Color ColorTarget = Color.red;
	
	[SerializeField]
	public AudioGameSound m_SoundHandler;

	/// <summary>
	/// The colour SetTarget(false) restores, saved when targeting starts, after stealing and after
	/// destruction.
	/// </summary>
	Color ColorBeforeTarget = Color.white;

	public float TimeToMoveTextToScorePosition;
	float TimeBounce = 0.35f;
	float TimeToReachPosition = 0.9f;
	/// <summary>
	/// Stops BounceScale from starting a second bounce while one runs; BounceScaleBack clears it.
	/// </summary>
	bool isBouncing = false;
	public bool m_Highlighted;
	public bool m_IsTargeted;

	Vector3 ScaleUpBounce = new Vector3(1.15f, 1.15f, 1);
	/// <summary>
	/// Start point for the GoToOwnBoardPosition fly-in.
	/// </summary>
	Vector3 SomePositionBelowTheBoard = new Vector3(3.5f, -20, 0f);
	Vector3 StartPowerTextLocalPosition = Vector3.zero;
	/// <summary>
	/// Power text offset for an occupied cell; empty cells use StartPowerTextLocalPosition (zero).
	/// </summary>
	Vector3 BusyTilePowerTextLocalPosition = new Vector3(0, 0.47f, -3f);
	Vector3 PositionSlightlyAbove = new Vector3(0.0f, 1.3f, -5f);
	
	AbominationHandCodedAnimations handCodedAnimations = new AbominationHandCodedAnimations();

	string sAnimationScore = "tile_view_text";

	public SpriteRenderer Background => m_Background;
	public Transform Boarder => m_MyBoarder;

	public RuntimeTile RuntimeTile {
        get => m_RuntimeTile;

        set {
            // ReleasePooledAnimation returns the object to the pool under the current tile's
            // model, so it must run before the field is replaced.
            ReleasePooledAnimation();
            
            m_RuntimeTile = value;
            UpdateViewData();
        }
    }

    public void OnPlayTileFromPosition(RuntimeTile tile, bool isActivePlayer) {
        // Sets the field directly, unlike the property, so any attached animation object is kept,
        // and UpdateAnimation fetches one only if none is attached.
        m_RuntimeTile = tile;
        
        UpdateAnimation();

        m_PowerText.transform.localPosition = BusyTilePowerTextLocalPosition;
        
        // For abominations this also lowers the tile's countdown through UpdateCountDown.
        AnimateIdle();
        
        if (isActivePlayer) {
            ColorBackground = m_ColorPallete.ColorPlayerOne;
            SetColorText(m_ColorPallete.ColorPlayerOneText);
        }

        else {
            ColorBackground = m_ColorPallete.ColorPlayerTwo;
            SetColorText(m_ColorPallete.ColorPlayerTwoText);
        }
    }

    public CubicCoordinates BoardPosition {
        get { 
            return m_HexCoordinate;
        } 
        set {
            m_HexCoordinate = value;
        }
    }

    public string BoardPositionText {
        set {
            m_BoardPosition.text = value;
        }
    }

    public string PowerText {
        get {
            return m_PowerText.text;
        }

		  set {
            m_PowerText.text = value;
        }
    }

    public GameObject AnimationObject {
        get {
            return m_AnimationObject;
        }
		  set {
			  m_AnimationObject = value;
		  }
    }

    public TextMeshPro BoardPowerText {
		  get {
            return m_BoarderPowerText;
        }
    }

    public Color ColorBackground {
        get {
            return Background.color;
        }
        set {
            Background.color = value;
            
            // The highlight offset is applied again on top of the new base colour.
            if (m_Highlighted) {
                Highlight(m_Highlighted);
            }
        }
    }

    public void BounceTextAndAnimation() {
        // The text is refreshed even during a bounce; only the scaling is skipped.
        m_PowerText.text = m_RuntimeTile.Power.ToString();

        // Reads the flag that BounceScale sets; this method leaves it unchanged.
        if (!isBouncing) {
            if (AnimationObject != null) {
                // Each half of the bounce takes TimeBounce / 2 = 0.175 s: up to 1.15 scale, then
                // back to 1.
                LeanTween.scale(AnimationObject.gameObject, ScaleUpBounce, TimeBounce / 2.0f).
                        setOnComplete(() => {
                            BounceScaleBack(AnimationObject.gameObject);
                        });
            }

            LeanTween.scale(m_PowerText.gameObject, ScaleUpBounce, TimeBounce / 2.0f).
                        setOnComplete(() => {
                            BounceScaleBack(m_PowerText.gameObject);
                        });
        }
    }

    public void BounceScale() {
        if (!isBouncing) {
            isBouncing = true;
            LeanTween.scale(this.gameObject, ScaleUpBounce, TimeBounce / 2.0f).setOnComplete(() => { 
                BounceScaleBack(this.gameObject);
            });
        }
    }

    void BounceScaleBack(GameObject go) {       
        LeanTween.scale(go, Vector3.one, TimeBounce / 2.0f);
        // The flag is cleared when the shrink starts, not when it ends.
        isBouncing = false;
    }
    
    public void MoveTextToScoreBar(Vector3 finalPosition)
    {
        BounceScale();

        // Saved so the text can return here after it flies to the score bar.
        var startPosition = m_PowerText.transform.localPosition;

        // Order 1 keeps the flying text above regular-layer sprites; the completion callback sets
        // it back to 0.
        m_PowerText.sortingOrder = 1;
		  m_Animator.Play(sAnimationScore);
	 
        System.Action OnMoveCompleted = () =>
        {
            m_PowerText.sortingOrder = 0;
            
            // Empty cells return the text to the centre, and occupied ones to the saved offset.
            if (RuntimeTile.IsEmpty) {
				    m_PowerText.transform.localPosition = Vector3.zero;
            } 

            else {
				    m_PowerText.transform.localPosition = startPosition;
            }
        };

        // LeanTween.move tweens the world position, so finalPosition is in world space.
        LeanTween.move(m_PowerText.gameObject, finalPosition, TimeToMoveTextToScorePosition)
            .setEaseInBack()
            .setOnComplete(OnMoveCompleted);
    }

    public void UpdateViewData() {
        
        // A null tile leaves the view unchanged.
        if ( m_RuntimeTile != null ) {
            UpdateTextPowerView( m_RuntimeTile.Power );
            UpdateAnimation();
        }
    }
    
    public void UpdateAnimation() {
        // Takes an object from the pool only when the model has an animation and none is attached.
        // It is parented under the anchor and reset to zero position and unit scale, so pooled
        // objects always sit centred.
        if(m_RuntimeTile.TileModel.Animation != null && AnimationObject == null) {
            m_AnimationObject = m_AnimationPooler.GetPooledAnimation(m_RuntimeTile.TileModel);
            m_AnimationObject.transform.parent = m_Animation;
            m_AnimationObject.transform.localPosition = Vector3.zero;
            m_AnimationObject.transform.localScale = Vector3.one;
        }
    }

	public void UpdateTextPowerView( int power ) {
		m_PowerText.text = power.ToString();
		// Empty cells keep the text where it is; occupied cells move it up to the busy offset.
		if ( ! this.RuntimeTile.IsEmpty ) {
		    m_PowerText.transform.localPosition = BusyTilePowerTextLocalPosition;
		}
	}

    public void GoToOwnBoardPosition() {
        // The tile starts below the board on the front layer, so it draws over other tiles while
        // flying in.
        transform.localPosition = SomePositionBelowTheBoard;
        PushRenderToFrontLayer();

        System.Action OnTweenFinish = () => {
            PushRenderToRegularLayer();
            // Snaps to the exact cell position once the eased move ends.
            transform.localPosition = BoardPosition.Position;
            m_SoundHandler.PlayClick();
        };

        LeanTween.moveLocal(gameObject, BoardPosition.Position, TimeToReachPosition)
            .setEaseOutCirc()
            .setOnComplete(OnTweenFinish);
    }

    public void BounceUpPosition(System.Action OnComplete) {
        // Combining the delegates runs the caller's callback first and then the move back down; a
        // null OnComplete leaves only the move down.
        OnComplete += BounceDownPosition;
        PushRenderToFrontLayer();
        LeanTween.moveLocal(gameObject, PositionSlightlyAbove + BoardPosition.Position, 
                                                        TimeBounce).setOnComplete(OnComplete);
    }

    void BounceDownPosition() {
        // Drops back with a bounce ease and then restores the regular sorting order.
        LTDescr description = LeanTween.moveLocal(gameObject, BoardPosition.Position, TimeBounce);
        description.setEaseOutBounce();
        description.setOnComplete(PushRenderToRegularLayer);
    }

    void PushRenderToFrontLayer() {
        // Order 2 places the tile above regular tiles at 0 and the flying power text at 1.
        Background.sortingOrder = 2;
        m_PowerText.sortingOrder = 2;
    }

    void PushRenderToRegularLayer() {
        Background.sortingOrder = 0;
        m_PowerText.sortingOrder = 0;
    }

    public void ResetPowerTextPosition() {
        m_PowerText.transform.localPosition = StartPowerTextLocalPosition;
    }

    public void ResetToDefault() {
        ResetPowerTextPosition();
        ColorBackground = Color.white;
        ReleasePooledAnimation();
    }

    public void AnimateIdle() {
        // Only abomination models pulse; other models leave the view unchanged.
        if (RuntimeTile.TileModel is AbominationTile) {
            UpdateCountDown();
            handCodedAnimations.AnimatedObject = AnimationObject;
            handCodedAnimations.ScaleUpCountAnimation();

        }
    }

    public void UpdateCountDown() {
        if (RuntimeTile.TileModel is AbominationTile) {
            // The pulse speed uses the count before it is lowered: TimeUntilDie 3 gives phases of
            // (int)4 × 0.3 = 1.2 s, and the tile is left with 2.
            handCodedAnimations.TimeDelayToDie = m_RuntimeTile.TimeUntilDie;
            m_RuntimeTile.TimeUntilDie--;
        }
    }

    public void SetColorText(Color color) {
        m_PowerText.color = color;
    }

    public void SetPurpleParticleSystem(bool isOn) {
        if (isOn) {
            m_PurpleParticleSystem.Play();
        }
        
        else {
            m_PurpleParticleSystem.Stop();
        }
    }
    
    public void OnDestroyEffect() { 
        // Only abominations play their effect sound on destruction.
        if (RuntimeTile.TileModel is AbominationTile) {
            m_SoundHandler.Play(m_RuntimeTile.TileModel.Effect.SoundEffect);
        }
        
        ReleasePooledAnimation();
        // The release above must use the old model to return the pooled object, so the reset to
        // empty comes after it.
        m_RuntimeTile.ResetToEmpty();

        ResetPowerTextPosition();
        ColorBackground = Color.white;
        // A destroyed tile has no earlier colour to go back to when a target is cleared.
        ColorBeforeTarget = ColorBackground;
        SetColorText(m_ColorPallete.ColorTextDefaultBoard);

        // Shows the empty model's default power, because ResetToEmpty reset Power.
        UpdateViewData();
        SetPurpleParticleSystem(false);
    }

    public void OnStolen(bool isActivePlayer) {
        if (!isActivePlayer) {
            ColorBackground = m_ColorPallete.ColorPlayerTwo;
            SetColorText(m_ColorPallete.ColorPlayerTwoText);
        }

        else {
            ColorBackground = m_ColorPallete.ColorPlayerOne;
            SetColorText(m_ColorPallete.ColorPlayerOneText);
        }

        // The stolen colour becomes the one restored after targeting ends.
        ColorBeforeTarget = ColorBackground;
        BounceScale();
    }
    
    void ReleasePooledAnimation() {
        if (m_AnimationObject != null) {
			  m_AnimationPooler.ReleasePooledObject(m_RuntimeTile.TileModel, m_AnimationObject);
			  // Cancels the pulse tweens and whitens the object before it goes back to the pool.
			  handCodedAnimations.Stop();
			  m_AnimationObject = null;
        }
    }

    public void OnMouseOver() {
        Highlight(true);
    }

    public void OnMouseExit() {
        Highlight(false);
    }

    public void Highlight(bool isEnable) {
        m_Highlighted = isEnable;
        // Empty cells darken on highlight and occupied cells brighten, and the opposite call
        // reverses it; white (1, 1, 1, 1) on an empty cell becomes (0.9, 0.9, 0.9, 1). Each call
        // shifts the colour again, so repeated calls with the same value keep shifting it.
        if (m_RuntimeTile.IsEmpty) {
            m_Background.color = isEnable ? m_Background.color - m_Highlightoffset :
                                                        m_Background.color + m_Highlightoffset;
        }
        
        else{
            m_Background.color = isEnable ? m_Background.color + m_Highlightoffset :
                                                        m_Background.color - m_Highlightoffset;
        }
    }

    public void SetTarget(bool isEnable) {
        if (isEnable) {
            // Saves the current colour before overwriting it with the target colour.
            ColorBeforeTarget = ColorBackground;
            ColorBackground = ColorTarget;
        }
        
        else {
            // Restores only if the tile was targeted, so Clear on an untargeted tile keeps its
            // colour.
            if (m_IsTargeted) {
                ColorBackground = ColorBeforeTarget;
            }
        }

        m_IsTargeted = isEnable;
    }

    public void Clear() {
        SetTarget(false);
    }
}
