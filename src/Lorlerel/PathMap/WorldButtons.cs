/*
 * Keeps the previous-world and next-world buttons in step with the path map by polling it. Both
 * buttons start hidden, and a coroutine then re-checks them forever. A button shows only when its
 * edge station is visible, the map is in the right world, curStationNo is above 180 and
 * IsCanSeeWorldButton is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lorlerel.PathMap
{
    public class WorldButtons : MonoBehaviour
    {
        [SerializeField] PathMapLogic _pathMap;
        [SerializeField] GameObject _nextWorld, _previousWorld;
        void Start()
        {
            _previousWorld.SetActive(false);
            _nextWorld.SetActive(false);
            StartCoroutine(CheckIfCanSeeButton());
        }

        private IEnumerator CheckIfCanSeeButton()
        {
            while (true)
            {
                // Previous-world button: needs station 0 on screen while NumberWorld is 1.
                if (_pathMap.stations[0].spriteRender.isVisible && _pathMap.NumberWorld==1 && _pathMap.curStationNo >180 && _pathMap.IsCanSeeWorldButton)
                {
                    _previousWorld.SetActive(true);
                }
                else
                {
                    _previousWorld.SetActive(false);
                }
                // Next-world button: needs station 176 on screen while NumberWorld is 0.
                if (_pathMap.stations[176].spriteRender.isVisible && _pathMap.NumberWorld==0 && _pathMap.curStationNo > 180 && _pathMap.IsCanSeeWorldButton)
                {
                    _nextWorld.SetActive(true);
                }
                else
                {
                    _nextWorld.SetActive(false);
                }

                // Each pass waits half a second and then one more frame before checking again.
                yield return new WaitForSeconds(.5f);
                yield return null;
            }
        }
    }
}
