// Stand-in for DOTween Pro's DOTweenPath: moves its transform along the inspector's waypoints.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenPath : ABSAnimationComponent
    {
        public PathType pathType = PathType.Linear;
        public PathMode pathMode = PathMode.Full3D;
        public int pathResolution = 10;
        public bool isLocal;
        public bool isClosedPath;
        public List<Vector3> wps = new List<Vector3>();
        public UnityEvent<int> onWaypointChange;

        protected override Tween BuildTween()
        {
            if (wps == null || wps.Count == 0)
            {
                return null;
            }
            Vector3[] points = wps.ToArray();
            var t = isLocal
                ? transform.DOLocalPath(points, duration, pathType, pathMode, pathResolution)
                : transform.DOPath(points, duration, pathType, pathMode, pathResolution);
            t.SetOptions(isClosedPath);
            if (onWaypointChange != null)
            {
                t.OnWaypointChange(onWaypointChange.Invoke);
            }
            return t;
        }
    }
}
