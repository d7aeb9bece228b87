using KeyboardSports;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace KeyboardSports
{

    // Description:
    //
    //   This class helps take a keyboard configuration (Keyboard) and generates a keyboard
    //   based on that configuration, then provides functions on how to deal with that
    //   data.
    //
    public class KeyboardVisualizer : MonoBehaviour
    {

        public event Action<KeyboardVisualizer> OnKeyboardCreated;
        public bool isLoaded = false;

        [SerializeField]
        public Keyboard keyboard;
        [SerializeField]
        Transform buttonPrefab;
        [SerializeField]
        Color defaultColor = new Color(1, 1, 1, 0.14f);
        [SerializeField]
        Color downColor = new Color(1, 1, 1, 0.33f);
        [SerializeField]
        Color highlightColor = new Color(1, 1, 1, 0.26f);

        private int specColorPropertyID = -1;
        private int emissionColorPropertyID = -1;

        // Key object
        public List<VisualKey> allKeys;

        // Lookup for key
        public Dictionary<Keyboard.Key, VisualKey> VisualKeyLookup;

        // Keyboard Graph associated with this VisualKeyboard
        public KeyboardGraph Graph;

        public bool shouldShowHighlight = true;
        public bool ShowParticles { get; set; }


        /// <summary>
        /// Rebuilds the whole keyboard from the layout: any previous keys are destroyed first, keys
        /// are laid out left to right in one-unit rows going down in -y, and OnKeyboardCreated
        /// fires only after every key, border mesh and optional graph exist.
        /// </summary>
        public void Initialize(Keyboard keyboard, bool createGraph = false)
        {
            ClearKeyboard();
            this.keyboard = keyboard;
            allKeys = new List<VisualKey>();
            VisualKeyLookup = new Dictionary<Keyboard.Key, VisualKey>();

            // x is the running left edge within a row, in key units; y drops by one per row.
            float x = 0;
            float y = 0;

            // Target row width in key units; auto-width keys absorb whatever this leaves over, so
            // a row already 15 wide gives them zero width.
            float keyboardWidth = 15;

            const float keySpacing = 0.1f;

            // Property IDs are looked up once here so Update can set colors without string lookups
            // each frame.
            specColorPropertyID = Shader.PropertyToID("_SpecColor");
            emissionColorPropertyID = Shader.PropertyToID("_Emission");

            // For burstadjusting
            ParticleSystem.Burst[] bursts = new ParticleSystem.Burst[1];

            foreach (Keyboard.KeyRow row in keyboard.keyRows)
            {
                List<VisualKey> visualKeys = new List<VisualKey>();

                foreach (Keyboard.Key key in row.keys)
                {
                    // Generate key
                    Transform button = Transform.Instantiate(buttonPrefab);

                    KeyboardHighlight highlight = button.GetComponentInChildren<KeyboardHighlight>();
                    // Assumes every button prefab has a KeyboardHighlight child holding a
                    // ParticleSystem; a missing one throws here or in the width code below.
                    ParticleSystem particles = highlight.gameObject.GetComponentInChildren<ParticleSystem>();

                    button.parent = transform;

                    // Get button's material for coloring
                    Material material = null;
                    Renderer renderer = button.GetComponentInChildren<Renderer>();
                    if (renderer != null)
                    {
                        // Renderer.material gives this key its own material instance, so coloring
                        // one key never tints the others.
                        material = renderer.material;
                    }

                    // Create a Key class
                    VisualKey visualKey = new VisualKey
                    {
                        key = key,
                        transform = button,
                        highlight = highlight,
                        particles = particles,
                        material = material,
                    };

                    // Add to appropriate lists
                    visualKeys.Add(visualKey);
                    allKeys.Add(visualKey);
                    // Dictionary.Add throws if the same Key object appears twice in the layout.
                    VisualKeyLookup.Add(key, visualKey);

                    // Generate scale
                    Vector3 scale = Vector3.one;
                    scale.x *= key.widthValue;
                    scale.z *= key.heightValue;

                    // Prettyize scale a little
                    scale.x -= keySpacing;
                    // Shrinking each side by 0.1 leaves visible gaps, e.g. a 1.5-wide key is drawn
                    // 1.4 wide.
                    scale.z -= keySpacing;

                    button.localScale = scale;

                    // Generate position
                    button.localPosition = new Vector3(
                        x + key.widthValue / 2f,
                        0f,
                        y
                    );

                    // Add x to the pivot for next button generation
                    x += key.widthValue;

                    // Highlight and particle sizes for fixed keys are set now; auto-width keys
                    // wait until their final width is known.
                    if (!key.autoWidth)
                    {
                        Vector3 h = visualKey.highlight.transform.localScale;

                        h.x = scale.x;
                        h.z = scale.z;
                        visualKey.highlight.transform.localScale = h;

                        ParticleSystem.ShapeModule shape = visualKey.particles.shape;
                        Vector3 shapeScale = shape.scale;

                        shapeScale.x = h.x;

                        // Adjust shape
                        shape.scale = shapeScale;

                        // Adjust amount of particles given when keyed
                        ParticleSystem.EmissionModule emission = visualKey.particles.emission;
                        emission.GetBursts(bursts);
                        // Burst counts scale with key width and round up, e.g. a burst of 4 on a
                        // 2.4-wide highlight becomes 10; the short cast wraps on very large
                        // results.
                        bursts[0].minCount = (short) Mathf.Ceil((float) bursts[0].minCount * h.x);
                        bursts[0].maxCount = (short) Mathf.Ceil((float) bursts[0].maxCount * h.x);
                        emission.SetBursts(bursts);
                    }
                }

                // Account for rows that can't be filled alone automatically.
                float leftOverSpace = keyboardWidth - x;

                float automaticWidth = 0;

                // Edit keys to apply new widths
                foreach (VisualKey visualKey in visualKeys)
                {
                    if (visualKey.key.autoWidth)
                    {
                        // From this point on, the key is no longer autoWidth.
                        visualKey.key.widthValue = leftOverSpace;

                        // Apply this change to the scale
                        Vector3 scale = Vector3.one;
                        scale.x *= visualKey.key.widthValue;
                        scale.z *= visualKey.key.heightValue;

                        scale.x -= keySpacing;

                        Vector3 h = visualKey.highlight.transform.localScale;

                        h.x = scale.x;
                        h.z = scale.z;
                        visualKey.highlight.transform.localScale = h;

                        ParticleSystem.ShapeModule shape = visualKey.particles.shape;
                        Vector3 shapeScale = shape.scale;

                        shapeScale.x = h.x;

                        // Adjust shape
                        shape.scale = shapeScale;

                        // Adjust amount of particles given when keyed
                        ParticleSystem.EmissionModule emission = visualKey.particles.emission;
                        emission.GetBursts(bursts);
                        bursts[0].minCount = (short) Mathf.Ceil((float) bursts[0].minCount * h.x);
                        bursts[0].maxCount = (short) Mathf.Ceil((float) bursts[0].maxCount * h.x);
                        emission.SetBursts(bursts);

                        // Depth spacing is applied after the highlight took the unshrunk depth, so
                        // unlike fixed keys the highlight here is 0.1 deeper than the key.
                        scale.z -= keySpacing;

                        visualKey.transform.localScale = scale;

                        // Writing back into the shared Key means a second Initialize with the same
                        // layout treats this key as fixed at the computed width.
                        visualKey.key.autoWidth = false;
                    }

                    // Adjust pivot, since auto width must be first and last button

                    // Generate position
                    Vector3 position = visualKey.transform.localPosition;
                    // Every key in the row is re-placed from the left edge, so widths changed
                    // above shift all following keys.
                    position.x = automaticWidth + visualKey.key.widthValue / 2f;
                    visualKey.transform.localPosition = position;

                    automaticWidth += visualKey.key.widthValue;
                }


                // Setup next row and stuff
                x = 0;
                y -= 1f;
            }

            // Must run after all keys are sized: it reads renderer bounds and then resets each
            // key's scale to one.
            GenerateKeyBorderMeshes();

            // Create graph
            if (createGraph)
            {
                Graph = new KeyboardGraph(this);
            }

            ShowParticles = Settings.Instance.enableKeypressParticles;


            foreach (VisualKey visualKey in allKeys)
            {
                // Clears any rotation carried over from the prefab so all keys face the same way.
                visualKey.transform.localEulerAngles = Vector3.zero;
            }

            enabled = true;

            isLoaded = true;

            OnKeyboardCreated?.Invoke(this);
        }

        /// <summary>
        /// Uses DestroyImmediate so it also works outside play mode, where Destroy is not allowed.
        /// </summary>
        public void ClearKeyboardEditor()
        {
            // Do some off editor cleanup anyway.
            if (VisualKeyLookup != null)
            {
                VisualKeyLookup.Clear();
                VisualKeyLookup = null;
            }

            if (allKeys != null)
            {
                foreach (VisualKey visualKey in allKeys)
                {
                    Transform.DestroyImmediate(visualKey.transform.gameObject);
                }

                allKeys.Clear();
                allKeys = null;
            }

            isLoaded = false;
        }

        /// <summary>
        /// Destroy defers removal to end of frame, so old key objects still exist briefly after
        /// Initialize rebuilds.
        /// </summary>
        public void ClearKeyboard()
        {
            if (VisualKeyLookup != null)
            {
                VisualKeyLookup.Clear();
                VisualKeyLookup = null;
            }

            if (allKeys != null)
            {
                foreach (VisualKey visualKey in allKeys)
                {
                    Destroy(visualKey.transform.gameObject);
                }

                allKeys.Clear();
                allKeys = null;
            }
            isLoaded = false;
        }

        #region Meshgen

        /// <summary>
        /// Adds the quad twice with identical winding, so the second copy produces the same faces,
        /// not reversed ones.
        /// </summary>
        private void SetSquare(int i0, int i1, int i2, int i3, List<int> tris)
        {
            // Tri 1
            tris.Add(i2);
            tris.Add(i1);
            tris.Add(i0);

            // Tri 2
            tris.Add(i2);
            tris.Add(i3);
            tris.Add(i1);


            // Flip
            // Tri 1
            tris.Add(i2);
            tris.Add(i1);
            tris.Add(i0);

            // Tri 2
            tris.Add(i2);
            tris.Add(i3);
            tris.Add(i1);
        }

        /// <summary>
        /// Generates a border mesh around each key.
        /// </summary>
        private void GenerateKeyBorderMeshes()
        {
            foreach (VisualKey visualKey in allKeys)
            {
                Renderer renderer = visualKey.transform.GetComponentInChildren<Renderer>();
                // World-space bounds are taken while the key still has its layout scale, so the
                // outline carries the key's size.
                Bounds rendererBounds = renderer.bounds;

                List<Vector3> verts = new List<Vector3>(8);
                List<int> tris = new List<int>();

                // Exterior corner vertices
                verts.Add(new Vector3(-rendererBounds.extents.x, 0, -rendererBounds.extents.z));
                verts.Add(new Vector3(rendererBounds.extents.x, 0, -rendererBounds.extents.z));
                verts.Add(new Vector3(-rendererBounds.extents.x, 0, rendererBounds.extents.z));
                verts.Add(new Vector3(rendererBounds.extents.x, 0, rendererBounds.extents.z));

                // Interior corner vertices
                float edgeSpace = 0.1f;

                verts.Add(new Vector3(-rendererBounds.extents.x, 0, -rendererBounds.extents.z));
                verts[verts.Count - 1] -= new Vector3(-1, 0, -1).normalized * edgeSpace;

                verts.Add(new Vector3(rendererBounds.extents.x, 0, -rendererBounds.extents.z));
                verts[verts.Count - 1] -= new Vector3(1, 0, -1).normalized * edgeSpace;

                verts.Add(new Vector3(-rendererBounds.extents.x, 0, rendererBounds.extents.z));
                verts[verts.Count - 1] -= new Vector3(-1, 0, 1).normalized * edgeSpace;

                verts.Add(new Vector3(rendererBounds.extents.x, 0, rendererBounds.extents.z));
                verts[verts.Count - 1] -= new Vector3(1, 0, 1).normalized * edgeSpace;

                // LEFT SIDE
                SetSquare(0, 1, 4, 5, tris);

                // TOP SIDE
                SetSquare(2, 0, 6, 4, tris);

                // RIGHT SIDE
                SetSquare(3, 2, 7, 6, tris);

                // BOTTOM SIDE
                SetSquare(1, 3, 5, 7, tris);

                // Scale up for drawing or else it won't be seen, -wide lines are fine though...
                visualKey.transform.localScale = Vector3.one;

                // Add them to the mesh thing
                MeshFilter meshFilter = visualKey.transform.GetComponentInChildren<MeshFilter>();

                Mesh mesh = new Mesh();
                mesh.SetVertices(verts);
                mesh.SetTriangles(tris, 0);

                meshFilter.mesh = mesh;
            }
        }

        /// <summary>
        /// Linear search over all keys; missing keys log a warning and give the world origin, which
        /// callers cannot tell apart from a real key there.
        /// </summary>
        public Vector3 GetUnityKeyPosition(KeyCode key)
        {
            // Returns the (0,0,0) point of the keyboard if it couldn't find the actual key.
            if (key != KeyCode.None)
            {
                for (int i = 0, iMax = allKeys.Count; i < iMax; i++)
                {
                    if (allKeys[i].key.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(key))
                    {
                        return allKeys[i].transform.position;
                    }
                }
                UnityEngine.Debug.LogWarning("Trying to locate key, but couldn't find it. " + key);
                return Vector3.zero;
            }
            else
            {
                return Vector3.zero;
            }
        }

        /// <summary>
        /// Matches by Key reference, so a VisualKey from another visualizer's layout returns None.
        /// </summary>
        public KeyCode GetKeyCode(VisualKey key)
        {
            for (int i = 0, iMax = allKeys.Count; i < iMax; i++)
            {
                if (allKeys[i].key == key.key)
                {
                    return KeyboardInput.FalseScancodeToUnitycode(allKeys[i].key.unitycodeValue);
                }
            }

            // No key found
            return KeyCode.None;
        }

        public VisualKey GetVisualKey(KeyCode key)
        {
            if (key != KeyCode.None)
            {
                // Make sure there's some keys first
                if (allKeys == null)
                {
                    UnityEngine.Debug.LogWarning("Trying to locate key, but KeyboardVisualizer is not initialized");
                    return null;
                }

                for (int i = 0, iMax = allKeys.Count; i < iMax; i++)
                {
                    if (allKeys[i].key.unitycodeValue == KeyboardInput.UnitycodeToFalseScancode(key))
                    {
                        return allKeys[i];
                    }
                }
                UnityEngine.Debug.LogWarning("Trying to locate key, but couldn't find it. " + key);
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Throws if the keyboard is not initialized or has no keys.
        /// </summary>
        public VisualKey GetRandomVisualKey()
        {
            return allKeys[UnityEngine.Random.Range(0, allKeys.Count)];
        }

        #endregion


        #region Keycode Particles

        public class VisualKey
        {
            public Keyboard.Key key;
            public Transform transform;
            public KeyboardHighlight highlight;
            public ParticleSystem particles;
            public Material material;
            public Color color;
        }

        /// <summary>
        /// Colors are only pushed to the material when they change, and wasDown is saved at the end
        /// so particles play once per press edge.
        /// </summary>
        private void Update()
        {
            // Shouldn't have to check if the keyboard is initialized, since they should be disabled until they've been constructed. probably.
            if (allKeys != null)
            {
                for (int i = 0, iMax = allKeys.Count; i < iMax; i++)
                {
                    VisualKey visualKey = allKeys[i];

                    // Calculate color
                    Color finalColor = defaultColor;

                    // With highlights off the key stays at defaultColor, which FadeKeys animates,
                    // and no particles play.
                    if (shouldShowHighlight)
                    {
                        Color highlightChosenColor = allKeys[i].key.isHighlighted ? highlightColor : defaultColor;
                        finalColor = visualKey.key.isDown ? downColor : highlightChosenColor;

                        // Particles code
                        if (ShowParticles && visualKey.key.isDown && !visualKey.key.wasDown)
                        {
                            visualKey.highlight.Play();
                        }
                    }

                    if (finalColor != visualKey.color)
                    {
                        // Draw color
                        Material material = allKeys[i].material;
                        if (material)
                        {
                            material.color = finalColor;
                            material.SetColor(specColorPropertyID, finalColor);
                            material.SetColor(emissionColorPropertyID, finalColor);

                            // Cached color is only updated when a material exists, so keys without
                            // one recompute every frame harmlessly.
                            visualKey.color = finalColor;
                        }
                    }

                    // Store down state
                    allKeys[i].key.wasDown = allKeys[i].key.isDown;
                }
            }
        }

        /// <summary>
        /// Returns the closest VisualKey given a position.
        /// </summary>
        public VisualKey GetClosestKey(Vector3 pos)
        {
            VisualKey closestVisualKey = null;
            float smallestDistance = Mathf.Infinity;

            for (int i = 0, iMax = allKeys.Count; i < iMax; i++)
            {
                VisualKey visualKey = allKeys[i];
                float newMag = Vector3.Distance(pos, visualKey.transform.position);
                if (newMag < smallestDistance)
                {
                    smallestDistance = newMag;
                    closestVisualKey = visualKey;
                }
            }
            return closestVisualKey;
        }

        ///<summary>
        /// Turns keyboard on or off via the MeshRenderer components.
        ///</summary>
        public void ShowKeys(bool enabled)
        {
            if (allKeys == null)
            {
                return;
            }
            //Iterate through keys and turn meshrenderers on/off 
            foreach (VisualKey aKey in allKeys)
            {
                if (aKey.transform != null)
                {
                    // Assumes the first child carries the MeshRenderer.
                    aKey.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = enabled;
                }
            }
        }

        #endregion

        /// <summary>
        /// Only the default color's alpha fades; keys pressed or highlighted keep their own colors.
        /// A zero duration jumps straight to the target.
        /// </summary>
        public IEnumerator FadeKeys(float startAlpha, float targetAlpha, float duration)
        {
            if (Mathf.Approximately(duration, 0))
            {
                defaultColor.a = targetAlpha;
                yield break;
            }

            IEnumerator fade = pTween.To(duration, t => defaultColor.a = Mathf.Lerp(startAlpha, targetAlpha, t));
            yield return StartCoroutine(fade);
        }

        public void OnEnable()
        {
            ShowKeys(true);
        }

        public void OnDisable()
        {
            ShowKeys(false);
        }
    }
}
