/*
 * Editor-created asset holding station positions with their ids, plus Mul and Offset 2D values
 * that default to (10, 10) and (5, 5).
 */
using System.Collections.Generic;
using UnityEngine;

namespace Configs
{
    [CreateAssetMenu(fileName = "StationPositionData", menuName = "Config/StationPositionData", order = 1)]
    public class StationPositionDataConfig : ScriptableObject
    {
        public List<StationPathData> Stations;
        public Vector2 Mul = new Vector2(10, 10);
        public Vector2 Offset = new Vector2(5, 5);

    }

    [System.Serializable]
    public class StationPathData
    {
        public Vector3 Position;
        public int Id;
    }
}
