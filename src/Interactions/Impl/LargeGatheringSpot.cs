/*
 * Gathering spot with a wide area: each frame the tip marker moves to the point of the area
 * collider nearest the player, 1.5 units up.
 */
using DG.Tweening;
using Inventory;
using Misc;
using Player;
using UnityEngine;

namespace Interactions.Impl
{
    public class LargeGatheringSpot : SimpleGatheringSpot
    {
        [Header("Большой сбор")]
        [SerializeField]
        private Collider areaForTip;

        private Camera _mainCamera;

        protected override void Start()
        {
            base.Start();
            _mainCamera = Camera.main;
        }

        private void Update()
        {
            var magnitude =
                (_mainCamera.transform.position -
                 areaForTip.transform.position).sqrMagnitude;

            // 800 is a squared distance, so updates stop once the camera is more than about 28.3
            // units from the area.
            if (magnitude > 800f) return;

            var position = areaForTip.ClosestPoint(Movement.transform.position);
            TipPoint.position = position + Vector3.up * 1.5f;
        }
    }
}
