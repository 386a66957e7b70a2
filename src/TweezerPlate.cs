using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The plate the tweezers drop plucked pieces on: it slides in to showPosition, takes the piece
/// (its next hidden child under pieces) and slides back out.
/// </summary>
public class TweezerPlate : MonoBehaviour
{
    public Vector2 showPosition;
    public Transform pieces;

    private Vector2 _hidePosition;
    private int _pieceCount;

    private RectTransform rectTransform
    {
        get { return (RectTransform)transform; }
    }

    public void Show(Action callBack)
    {
        _hidePosition = rectTransform.anchoredPosition;
        gameObject.SetActive(true);
        rectTransform.DOAnchorPos(showPosition, 0.4f).SetEase(Ease.OutBack).OnComplete(() => callBack());
    }

    public void AddToPlateAndHide(RectTransform tool, Action callBack)
    {
        Transform piece = pieces.GetChild(_pieceCount++);
        tool.DOMove(piece.position, 0.3f).OnComplete(() =>
        {
            piece.gameObject.SetActive(true);
            rectTransform.DOAnchorPos(_hidePosition, 0.4f).SetDelay(0.4f).OnComplete(() => callBack());
        });
    }
}
