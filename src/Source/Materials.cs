/*
 * Adapts the materials of PlantIt prefabs to shaders the running game can render. Prepare must run
 * first: it indexes every loaded, supported shader by name and picks a reference material from the
 * wooden chest prefab. Apply then replaces each renderer material with a converted one, either a
 * copy on the game's shader of the same name or a copy of the reference material that carries over
 * texture, color and cutout settings, caching results by source instance id. ColorMaterial builds
 * a flat-colored, non-glossy, non-emissive material from the same reference. Without a graphics
 * device Prepare and Apply return at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PlantIt
{
    internal static class Materials
    {
        /// <summary>
        /// Keyed by the source material's instance id; entries are only ever added, so a material
        /// shared by several renderers or prefabs is converted once and reused afterwards.
        /// </summary>
        private static readonly Dictionary<int, Material> converted = new Dictionary<int, Material>();
        /// <summary>
        /// Filled by Prepare; a later shader with an already-seen name overwrites the earlier one.
        /// </summary>
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>(StringComparer.Ordinal);
        /// <summary>
        /// Assigned only in Prepare; the fallback in Apply and ColorMaterial both copy it, so they
        /// depend on Prepare having run.
        /// </summary>
        private static Material surface;

        /// <summary>
        /// True when Unity runs with no graphics device, such as a run without graphics, where
        /// materials need no conversion.
        /// </summary>
        internal static bool Headless =>
            SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Null;

        internal static void Prepare()
        {
            if (Headless)
            {
                return;
            }
            // FindObjectsOfTypeAll also returns shaders that are loaded but not used in a scene;
            // unsupported shaders are left out so Apply never switches to one.
            foreach (Shader shader in Resources.FindObjectsOfTypeAll<Shader>())
            {
                if (shader && shader.isSupported)
                {
                    shaders[shader.name] = shader;
                }
            }
            // Inactive children are searched too (the true argument); First throws
            // InvalidOperationException if no material on the chest has a supported shader whose
            // name starts with "Custom/".
            surface = Jotunn.Managers.PrefabManager.Instance.GetPrefab("piece_chest_wood")
                .GetComponentsInChildren<MeshRenderer>(true)
                .SelectMany(renderer => renderer.sharedMaterials)
                .First(material => material && material.shader && material.shader.isSupported &&
                    material.shader.name.StartsWith("Custom/"));
        }

        internal static void Apply(GameObject prefab)
        {
            if (Headless)
            {
                return;
            }
            foreach (Renderer renderer in prefab.GetComponentsInChildren<Renderer>(true))
            {
                // sharedMaterials hands back a copy of the array, so the edited array has to be
                // assigned back to the renderer after the loop.
                Material[] materials = renderer.sharedMaterials;
                for (int i = 0; i < materials.Length; i++)
                {
                    Material source = materials[i];
                    if (!source)
                    {
                        continue;
                    }
                    if (!converted.TryGetValue(source.GetInstanceID(), out Material material))
                    {
                        // A material with no shader is looked up under an empty name.
                        string name = source.shader ? source.shader.name : "";
                        if (shaders.TryGetValue(name, out Shader shader))
                        {
                            // The clone keeps every property of the source and only rebinds it to
                            // the runtime shader that has the same name.
                            material = new Material(source) { shader = shader };
                        }
                        else
                        {
                            // Fallback: start from the reference material and copy over only the
                            // listed properties from the source.
                            material = new Material(surface);
                            if (source.HasProperty("_MainTex"))
                            {
                                material.mainTexture = source.GetTexture("_MainTex");
                            }
                            material.mainTextureScale = source.mainTextureScale;
                            material.mainTextureOffset = source.mainTextureOffset;
                            // Sources without _Color get white, so the texture is shown untinted.
                            material.color = source.HasProperty("_Color") ? source.GetColor("_Color") : Color.white;
                            // Each property is copied only when both materials define it: the bump
                            // map as a texture, the cutoff as a float.
                            foreach (string property in new[] { "_BumpMap", "_Cutoff" })
                            {
                                if (material.HasProperty(property) && source.HasProperty(property))
                                {
                                    if (property == "_BumpMap")
                                    {
                                        material.SetTexture(property, source.GetTexture(property));
                                    }
                                    else
                                    {
                                        material.SetFloat(property, source.GetFloat(property));
                                    }
                                }
                            }
                            if (material.HasProperty("_Cull"))
                            {
                                // 0 is the value of Unity's CullMode.Off; it is written whatever
                                // the reference material had.
                                material.SetFloat("_Cull", 0f);
                            }
                            if (material.HasProperty("_Cutoff"))
                            {
                                // When the source has no _Cutoff the threshold becomes 0.5 rather
                                // than the reference material's own value.
                                material.SetFloat("_Cutoff", source.HasProperty("_Cutoff") ? source.GetFloat("_Cutoff") : 0.5f);
                            }
                            // Turns on alpha testing so the cutoff threshold takes effect on the
                            // converted material.
                            material.EnableKeyword("_ALPHATEST_ON");
                        }
                        // The suffix lets converted materials be told apart from their sources by
                        // name.
                        material.name = source.name + " [PlantIt current shader]";
                        converted.Add(source.GetInstanceID(), material);
                    }
                    // Every non-null slot ends up holding the converted material, whether it came
                    // from the cache or was just built.
                    materials[i] = material;
                }
                renderer.sharedMaterials = materials;
            }
        }

        internal static Material ColorMaterial(Color color)
        {
            // A new material is created on each call and nothing is cached; the white texture with
            // unit scale and zero offset leaves the surface color equal to the given color.
            Material material = new Material(surface)
            {
                name = "PlantIt cactus",
                color = color,
                mainTexture = Texture2D.whiteTexture,
                mainTextureScale = Vector2.one,
                mainTextureOffset = Vector2.zero,
            };
            // Clearing these maps means no bump, metallic or emission texture alters the flat
            // color.
            foreach (string property in new[] { "_BumpMap", "_MetallicGlossMap", "_EmissionMap" })
            {
                if (material.HasProperty(property))
                {
                    material.SetTexture(property, null);
                }
            }
            // Zeroing these values, where the shader has them, removes gloss, metal, snow and glow
            // from the surface.
            foreach (string property in new[] { "_Glossiness", "_Metallic", "_MetalGloss", "_AddSnow", "_NoiseGlowEnabled" })
            {
                if (material.HasProperty(property))
                {
                    material.SetFloat(property, 0f);
                }
            }
            if (material.HasProperty("_MoveableObject"))
            {
                // Set to 1 only on shaders that define this property.
                material.SetFloat("_MoveableObject", 1f);
            }
            foreach (string property in new[] { "_EmissionColor", "_EmissiveColor", "_NoiseGlowColor" })
            {
                if (material.HasProperty(property))
                {
                    material.SetColor(property, Color.black);
                }
            }
            // The keywords are turned off in addition to the zeroed colors so those shader paths
            // are skipped entirely.
            material.DisableKeyword("_EMISSION");
            material.DisableKeyword("NOISEGLOW");
            return material;
        }
    }
}
