/*
 * Flashes an opponent with a hit material. Awake caches every child renderer and records their
 * shared materials in one flat list in renderer order. Opponent_OnHit swaps every material slot to
 * hitMaterial and sets a deadline 0.1 seconds ahead, and Update restores the recorded materials
 * once that deadline passes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports {
    /// <summary>
    /// OpponentHit briefly swaps the opponent's materials for the hit material when it gets hit.
    /// </summary>
    [RequireComponent(typeof(Opponent))]
    public class OpponentHit : MonoBehaviour {
        [SerializeField] private Material hitMaterial;
        private Opponent                  opponent;
        private Rigidbody                 rigid;
        private Renderer[]                renders;
        private List<Material>            materials;
        /// <summary>
        /// Each new hit pushes this deadline back, so rapid hits keep the flash on until 0.1 s
        /// after the last one.
        /// </summary>
        private float                     nextSetNormalMaterialsTime;
        private bool                      isUsingHitMaterials;

        private void Awake() {
            renders   = GetComponentsInChildren<Renderer>();
            materials = new List<Material>();
            for (int i = 0, count = renders.Length; i < count; i++) {
                for (int j = 0, materialCount = renders[i].sharedMaterials.Length; j < materialCount; j++) {
                    materials.Add(renders[i].sharedMaterials[j]);
                }
            }

            rigid    = GetComponent<Rigidbody>();
            opponent = GetComponent<Opponent>();
            opponent.OnDie   += Opponent_OnDie;
            opponent.OnSpawn += Opponent_OnSpawn;
            opponent.OnHit   += Opponent_OnHit;
        }

        private void Update() {
            // The deadline is checked once per frame and must be strictly passed, so the flash
            // lasts at least 0.1 s and can run up to one frame longer.
            if (isUsingHitMaterials && Time.time > nextSetNormalMaterialsTime) {
                isUsingHitMaterials = false;
                ResetMaterial();
            }
        }

        private void Opponent_OnHit(Opponent obj) {
            isUsingHitMaterials = true;
            float hitDuration = 0.1f;
            nextSetNormalMaterialsTime = Time.time + hitDuration;
            for (int i = 0, count = renders.Length; i < count; i++) {
                for (int j = 0, materialCount = renders[i].sharedMaterials.Length; j < materialCount; j++) {
                    // Reading `.sharedMaterials` gives a copy of the array without creating
                    // per-renderer material instances; the shared assets themselves are not changed.
                    Material[] hitMaterials = renders[i].sharedMaterials;
                    for (int k = 0, hitCount = hitMaterials.Length; k < hitCount; k++) {
                        hitMaterials[k] = hitMaterial;
                    }
                    // Assigning the edited array back is what changes the renderer; editing the
                    // copy alone changes nothing on screen.
                    renders[i].sharedMaterials = hitMaterials;
                }
            }
        }

        private void ResetMaterial() {
            // materialIndex runs across all renderers. With two renderers of 2 and 3 slots, the
            // first gets list entries 0–1 and the second gets 2–4. This relies on each renderer
            // having the same slot count it had in Awake.
            int materialIndex = 0;
            for (int i = 0, count = renders.Length; i < count; i++) {
                Material[] currentMaterials = renders[i].sharedMaterials;
                for (int j = 0, materialCount = currentMaterials.Length; j < materialCount; j++) {
                    currentMaterials[j] = materials[materialIndex];
                    materialIndex++;
                }
                renders[i].sharedMaterials = currentMaterials;
            }
        }

        private void Opponent_OnSpawn(Opponent obj) {
        }

        private void Opponent_OnDie(Opponent obj) {
        }
    }
}
