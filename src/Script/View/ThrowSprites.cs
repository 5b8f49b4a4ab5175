/*
 * Spawns a burst of short-lived physics sprites around this object. Fire builds the sprite list,
 * then for each sprite creates a child SpriteRenderer with a Rigidbody2D, gives it a random
 * impulse and spin, and schedules its destruction. The Inspector fields set the ranges each
 * sprite's random values come from, and demo mode calls Fire in a loop.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Script.Data.Types;
using Script.Utils;
using UnityEngine;

namespace Script.View {
    public class ThrowSprites : MonoBehaviour {
        public Sprite[] specificSprites;
        public Sprite[] sprites;
        public int randomSpriteCount;
        public float randomSpriteRadius;
        public float gravityScale;
        public bool isFlipX;
        public bool isFlipY;
        public float minTorque;
        public float maxTorque;
        public float minMagnitude;
        public float maxMagnitude;
        public float rotationVariant;
        /// <summary>
        /// Launch direction in this object's local space; Fire rotates it by the transform's
        /// rotation and normalizes it, so its length does not matter.
        /// </summary>
        public Vector2 direction;
        public float dieAfter = 5f;
        public string sortingLayer = SortingLayerType.GameItems;
        public bool isDemo;
        
        void Awake() {
            if (isDemo) {
                StartCoroutine(Repeat());
            }
        }

        /// <summary>
        /// Fires immediately, then again every 5 seconds for as long as the coroutine keeps
        /// running.
        /// </summary>
        private IEnumerator Repeat() {
            while (true) {
                Fire();
                yield return new WaitForSeconds(5);
            }
        }

        void OnDrawGizmos() {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, randomSpriteRadius);
        }

        public SpriteRenderer[] Fire() {
            Vector3 dir = transform.rotation*direction;
            dir = dir.normalized;
            dir.x *= isFlipX ? -1 : 1;
            dir.y *= isFlipY ? -1 : 1;
            // Every specific sprite is spawned; the random pool only adds randomSpriteCount extra
            // picks, and is skipped when empty so Sample is not called on an empty array.
            var spritesToSpawn = new List<Sprite>(specificSprites);
            if (sprites.Length > 0) {
                for (int i = 0; i < randomSpriteCount; i++) {
                    spritesToSpawn.Add(sprites.Sample());
                }
            }

            var result = new List<SpriteRenderer>();
            
            foreach (Sprite sprite in spritesToSpawn) {
                var renderer = new GameObject(sprite.name).AddComponent<SpriteRenderer>();
                renderer.transform.SetParent(transform);
                renderer.transform.localPosition = Random.insideUnitCircle*randomSpriteRadius;
                renderer.sortingLayerName = sortingLayer;
                renderer.sprite = sprite;
                var rb = renderer.gameObject.AddComponent<Rigidbody2D>();
                rb.gravityScale = gravityScale;
                var magnitude = Random.Range(minMagnitude, maxMagnitude);
                // The impulse direction is dir turned by a random angle within plus or minus
                // rotationVariant degrees, e.g. rotationVariant 15 spreads shots over a 30 degree
                // cone.
                rb.AddRelativeForce((Quaternion.Euler(0, 0, Random.Range(-rotationVariant, rotationVariant))*dir)*magnitude,
                    ForceMode2D.Impulse);
                renderer.transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
                var torque = Random.Range(minTorque, maxTorque);
                rb.AddTorque(torque, ForceMode2D.Impulse);

                DOVirtual.DelayedCall(dieAfter, () => Destroy(renderer.gameObject));
                result.Add(renderer);
            }

            return result.ToArray();
        }
    }
}
