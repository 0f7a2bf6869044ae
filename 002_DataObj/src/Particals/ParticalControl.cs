/*
 * Each frame it sets a particle effect's z to the player car's head so the effect travels with the
 * car. It destroys the effect after timeOut seconds unless timeOut is not positive.
 */
using UnityEngine;
using CarControl;

namespace Particals
{
    internal class ParticalControl : MonoBehaviour
    {
        public float timeOut = 3;

        private Vector3 v3;

        private void Start()
        {
            if (timeOut > 0)
            {
                Destroy(gameObject, timeOut);
            }
        }

        private void Update()
        {
            v3 = transform.position;
            v3.z = BaseCar.player.CarHead;
            transform.position = v3;
        }
    }
}
