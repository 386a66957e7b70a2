using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A jigsaw: each piece is a drag tool whose target is its place; it snaps in when dragged onto
/// it, and the last one finishes the popup.
/// </summary>
public class JigsawSecondPopController : BasePopUp
{
    public event Action OnFinished;
    public CollisionTriggerTool[] pieces;
    int m_PlacedCount;

    protected override void OnStart()
    {
        foreach (var piece in pieces)
        {
            piece.onHover.AddListener(OnPieceHover);
        }
    }

    void OnPieceHover(CollisionTriggerTool piece)
    {
        // With dragging off the piece stays where it snaps instead of flying back.
        piece.SetDragEnable(false);
        piece.transform.DOMove(piece.currentCollider.transform.position, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        m_PlacedCount++;
        if (m_PlacedCount == pieces.Length)
        {
            OnFinished();
            Close();
        }
    }
}
