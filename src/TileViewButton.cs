/*
 * Turns clicks and hovers on a cell into controller calls. Clicking an empty cell asks both
 * controllers to play a tile there. On a class tile, the first click shows targets and the second
 * click activates the tile. On any other tile a click only clears targets. m_Selected holds the
 * two-click state and is reset whenever GameController raises OnCleanTargets.
 */
using UnityEngine;

public class TileViewButton : MonoBehaviour {
    [SerializeField]
    TileView m_TileView;
    public DialogDescription m_DescriptionWindow;
    public GameController m_GameController;
    public GameControllerP2 m_GameControllerP2;

    bool m_Selected;

    private void Start() {
        // Paired with the removal in OnDestroy, so a destroyed button is not called back.
        m_GameController.OnCleanTargets += Clean;
    }

    private void OnDestroy() {
        m_GameController.OnCleanTargets -= Clean;
    }

    public void OnMouseClickObject() {
        if (m_TileView.RuntimeTile.IsEmpty) {
            m_GameController.CleanTargets();
            m_GameController.TryToPlayTileInPosition( m_TileView.BoardPosition);
            // Both controllers receive the same position.
            m_GameControllerP2.TryToPlayTileInPosition(m_TileView.BoardPosition);
        }
        
        else if (m_TileView.RuntimeTile.TileModel is ClassTile) {
            if(! m_Selected) {
                m_GameController.CleanTargets();
                // Set after CleanTargets so the next click on this cell takes the activation
                // branch.
                m_Selected = true;
                
                m_GameController.TryToShowTargetsForPosition(m_TileView.BoardPosition);
            }

            else {
                // Reset before activating so a third click starts over by showing targets.
                m_Selected = false;
                m_GameController.CleanTargets();

                m_GameController.TryToActiveTileInPosition(m_TileView.BoardPosition);
                m_GameControllerP2.TryToActiveTileInPosition(m_TileView.BoardPosition);
            }
        }
        
        else {
            m_GameController.CleanTargets();
        }
    }

    public void ShowDescription() {
		TileModel tile = m_TileView.RuntimeTile.TileModel;
        // Empty cells show no description.
        if (!m_TileView.RuntimeTile.IsEmpty) {
            m_DescriptionWindow.WriteTextWithFade(tile);
        }
    }

    public void OnMouseOverObject()
    {
        m_TileView.OnMouseOver();
        // Hovering both highlights the cell and shows its description.
        ShowDescription();
    }

    public void OnMouseExitObject()
    {
        m_TileView.OnMouseExit();
    }

    public void OnMousePressedObject() {
    }

    void Clean() {
        m_Selected = false;
    }
}
