/*
 * Reads a skinned cactus mesh and an icon sprite from resources embedded in the assembly, then
 * attaches the mesh to a prefab as a bone hierarchy. Load parses the binary resource once into
 * static fields: the mesh, one colour material per material record, and bone bind positions and
 * parent indices. Every Build call shares these fields and reuses the same mesh and materials, so
 * Build must run Load first. Icon likewise keeps its sprite after the first decode. Icon and Build
 * do no work when Materials.Headless is set.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace PlantIt
{
    internal static class CactusModel
    {
        /// <summary>
        /// Load returns early once this is non-null; parents and bindPositions are filled before it
        /// is assigned.
        /// </summary>
        private static Mesh mesh;
        private static Material[] materials;
        private static Vector3[] bindPositions;
        /// <summary>
        /// Index of each bone's parent bone; a negative value hangs the bone directly under the
        /// holder.
        /// </summary>
        private static int[] parents;
        private static Sprite icon;

        internal static Sprite Icon()
        {
            if (Materials.Headless)
            {
                return null;
            }
            if (icon)
            {
                return icon;
            }
            using (Stream stream = typeof(CactusModel).Assembly
                .GetManifestResourceStream("PlantIt.cactus-icon.png"))
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                // The 2x2 size is only a starting size, because LoadImage resizes the texture to
                // the decoded image.
                Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                if (!texture.LoadImage(memory.ToArray()))
                {
                    throw new InvalidDataException("Invalid cactus icon");
                }
                // The sprite covers the whole texture and pivots on its centre.
                icon = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                return icon;
            }
        }

        private static Vector3 ReadVector(BinaryReader reader) =>
            new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());

        private static void Load()
        {
            if (mesh)
            {
                return;
            }
            using (Stream stream = typeof(CactusModel).Assembly.GetManifestResourceStream("PlantIt.cactus.bin"))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // The first int must equal this fixed tag; any other value throws before any
                // static field is touched.
                if (reader.ReadInt32() != 0x50435431)
                {
                    throw new InvalidDataException("Cactus mesh version");
                }
                int boneCount = reader.ReadInt32();
                parents = new int[boneCount];
                bindPositions = new Vector3[boneCount];
                Matrix4x4[] binds = new Matrix4x4[boneCount];
                // Each bone record is a parent index followed by a bind position as three floats.
                // The bind pose translates by minus that position, so skinning treats bones as
                // unrotated at rest.
                for (int i = 0; i < boneCount; i++)
                {
                    parents[i] = reader.ReadInt32();
                    bindPositions[i] = ReadVector(reader);
                    binds[i] = Matrix4x4.Translate(-bindPositions[i]);
                }

                int materialCount = reader.ReadInt32();
                materials = new Material[materialCount];
                List<int>[] triangles = new List<int>[materialCount];
                // Each material record is four floats read as red, green, blue and alpha.
                for (int i = 0; i < materialCount; i++)
                {
                    materials[i] = Materials.ColorMaterial(new Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()));
                    triangles[i] = new List<int>();
                }

                List<Vector3> vertices = new List<Vector3>();
                List<Vector3> normals = new List<Vector3>();
                List<BoneWeight> weights = new List<BoneWeight>();
                int submeshCount = reader.ReadInt32();
                // Each submesh record holds a material index, a vertex count, an index count, the
                // vertices and then the indices. Indices are local to the record, so adding start
                // rebases them into the shared vertex list: in a record that follows 120 vertices,
                // index 5 becomes 125. Records that share a material append to one triangle list.
                for (int i = 0; i < submeshCount; i++)
                {
                    int material = reader.ReadInt32();
                    int vertexCount = reader.ReadInt32();
                    int indexCount = reader.ReadInt32();
                    int start = vertices.Count;
                    for (int v = 0; v < vertexCount; v++)
                    {
                        vertices.Add(ReadVector(reader));
                        normals.Add(ReadVector(reader));
                        int first = reader.ReadInt32();
                        int second = reader.ReadInt32();
                        float weight = reader.ReadSingle();
                        // Each vertex blends two bones, and the second weight is the complement so
                        // the pair sums to 1.
                        weights.Add(new BoneWeight { boneIndex0 = first, boneIndex1 = second, weight0 = weight, weight1 = 1f - weight });
                    }
                    for (int v = 0; v < indexCount; v++)
                    {
                        triangles[material].Add(reader.ReadInt32() + start);
                    }
                }

                // UInt32 indices let the combined vertex count exceed 65535.
                mesh = new Mesh
                {
                    name = "PlantIt original wiggling cactus",
                    indexFormat = UnityEngine.Rendering.IndexFormat.UInt32,
                };
                mesh.SetVertices(vertices);
                mesh.SetNormals(normals);
                mesh.boneWeights = weights.ToArray();
                mesh.bindposes = binds;
                // There is one submesh per material, in file order, so materials[i] draws submesh
                // i.
                mesh.subMeshCount = materials.Length;
                for (int i = 0; i < triangles.Length; i++)
                {
                    mesh.SetTriangles(triangles[i], i);
                }
                mesh.RecalculateBounds();
            }
        }

        internal static void Build(GameObject prefab)
        {
            if (Materials.Headless)
            {
                return;
            }
            Load();
            // Keep the mesh and the bones it is skinned to together under one holder.
            GameObject holder = new GameObject("PlantIt cactus model");
            holder.transform.SetParent(prefab.transform, false);
            // Bones are created in file order, so parents[i] must refer to an earlier bone.
            // Otherwise bones[parents[i]] is still null when the child is parented.
            Transform[] bones = new Transform[parents.Length];
            for (int i = 0; i < bones.Length; i++)
            {
                bones[i] = new GameObject("cactus bone " + i).transform;
                bones[i].SetParent(parents[i] < 0 ? holder.transform : bones[parents[i]], false);
                // The local offset is the difference from the parent's bind position, so the bones
                // rest at their bind positions relative to the holder. For example, a parent at
                // (0,1,0) and a child at (0,1.5,0) give a local position of (0,0.5,0).
                bones[i].localPosition = bindPositions[i] - (parents[i] < 0 ? Vector3.zero : bindPositions[parents[i]]);
            }
            SkinnedMeshRenderer renderer = holder.AddComponent<SkinnedMeshRenderer>();
            renderer.sharedMesh = mesh;
            renderer.sharedMaterials = materials;
            renderer.bones = bones;
            // Bone 0 is the root, and CactusWiggle never rotates it.
            renderer.rootBone = bones[0];
            // Bone2 matches the two weights stored per vertex.
            renderer.quality = SkinQuality.Bone2;
            // Culling uses these fixed local bounds because updateWhenOffscreen is false, so the
            // bounds do not follow bone motion.
            renderer.localBounds = new Bounds(new Vector3(0f, 1f, 0f), new Vector3(2.1f, 2.4f, 1.3f));
            renderer.updateWhenOffscreen = false;
            holder.layer = prefab.layer;
        }
    }
}
