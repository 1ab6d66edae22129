/*
 * An empty component with no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;
using RenderHeads.Media.AVProVideo;
using DG.Tweening;
using Lean.Touch;

public class TestVideo : MonoBehaviour
{
}
