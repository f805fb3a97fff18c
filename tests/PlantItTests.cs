/*
 * Tests drive PlantIt through the shared static Host and the game's own types: the catalog's
 * pieces on the hammer, the build menu's group tabs, the conversion of bundle materials, the
 * cactus model and its wiggle, and what is skipped when there is no graphics device. Every test
 * reads the same Host.Hammer, and several change its available pieces, the player list or Time, so
 * state carries over from one test to the next. The helpers turn the menu's tag ids into labels
 * and the pieces under a label into sorted names, so the assertions compare plain strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlantIt;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

// One class, so that PlantIt starts once, as the example starts it, and the tests run in turn.
public sealed class PlantItTests
{
    /// <summary>
    /// The static constructor runs before the first test touches the class, so Host.Start runs only
    /// once for all of them.
    /// </summary>
    static PlantItTests() => Host.Start();

    /// <summary>
    /// The lookup runs on every use, and Single throws if the hammer holds no cactus prefab or
    /// holds more than one.
    /// </summary>
    private static GameObject Cactus => Host.Hammer.m_pieces.Single(prefab => prefab.name == "plantit_wigglingcactus");

    /// <summary>
    /// Tag ids are indices into the menu's tag arrays; a vanilla tag's label is the prefix plus the
    /// lower-case tag name, so Crafting reads as "$tag_crafting".
    /// </summary>
    private static string[] Labels(ByUsagePieceList menu) => menu.m_availableTags.Select(menu.GetTagDisplayName).ToArray();

    private static string[] Listed(ByUsagePieceList menu, string label)
    {
        List<Piece> pieces = new List<Piece>();
        // Single also checks that the label appears exactly once among the available tags.
        menu.GetAvailablePiecesWithTag(menu.m_availableTags.Single(tag => menu.GetTagDisplayName(tag) == label), Host.Hammer, pieces);
        // An ordinal sort puts upper-case names first, so "Remove" and "Repair" come before
        // "custompiece_…" and "plantit_…".
        return pieces.Select(piece => piece.name).OrderBy(name => name, StringComparer.Ordinal).ToArray();
    }

    [Fact]
    public void StartAddsTheCatalogToTheHammer()
    {
        Assert.Equal(109, Catalog.Entries.Length);
        // The first two prefabs on the hammer are skipped, and the next 109 must match the
        // catalog's prefab names in catalog order.
        Assert.Equal(Catalog.Entries.Select(entry => entry.Prefab), Host.Hammer.m_pieces.Skip(2).Take(109).Select(prefab => prefab.name));
        Piece log = Host.Hammer.m_pieces.Single(prefab => prefab.name == "$custompiece_log1").GetComponent<Piece>();
        Piece.Requirement cost = Assert.Single(log.m_resources);
        Assert.Same(Host.Wood, cost.m_resItem);
        Assert.Equal(5, cost.m_amount);
        Assert.True(cost.m_recover);
        // Every catalog entry must be listed in BuildMenu.Groups under its own category.
        Assert.All(Catalog.Entries, entry => Assert.Equal(entry.Category, BuildMenu.Groups[entry.Prefab]));
    }

    [Fact]
    public void MenuShowsEachGroupOnceByItsLabelAndLeavesVanillaTabsToTheGame()
    {
        ByUsagePieceList menu = Host.OpenMenu();
        menu.UpdateAvailableTags(Host.Hammer);
        // Crafting is the only vanilla tag still shown, and the four group labels follow it in
        // this order.
        Assert.Equal(new[] { "$tag_crafting", "Misc.", "Hanging", "No Pot", "Potted" }, Labels(menu));
        Assert.Equal(new[] { "piece_workbench" }, Listed(menu, "$tag_crafting"));
    }

    [Fact]
    public void GroupTabListsItsPiecesAndTheToolsOnly()
    {
        ByUsagePieceList menu = Host.OpenMenu();
        // A piece flagged m_removePiece carries no usage tag, yet it must still be listed under a
        // group tab, just as the "Repair" tool is.
        Piece remove = new GameObject("Remove").AddComponent<Piece>();
        remove.m_removePiece = true;
        Host.Hammer.m_availablePieces.Add(remove);
        // The cactus is expected here because its group is "No Pot".
        string[] expected = Catalog.Entries.Where(entry => entry.Category == "No Pot").Select(entry => entry.Prefab)
            .Concat(new[] { "plantit_wigglingcactus", "Repair", "Remove" }).OrderBy(name => name, StringComparer.Ordinal).ToArray();
        Assert.Equal(expected, Listed(menu, "No Pot"));
    }

    [Fact]
    public void GroupTabShowsOnlyWhileTheTableHoldsOneOfItsPieces()
    {
        ByUsagePieceList menu = Host.OpenMenu();
        // The hanging pieces are removed from the shared hammer's list and are not restored
        // afterwards; only vines3 is added back below.
        Host.Hammer.m_availablePieces.RemoveAll(piece => Catalog.Entries.Any(entry => entry.Prefab == piece.name && entry.Category == "Hanging"));
        menu.UpdateAvailableTags(Host.Hammer);
        Assert.Equal(new[] { "$tag_crafting", "Misc.", "No Pot", "Potted" }, Labels(menu));

        Host.Hammer.m_availablePieces.Add(Host.Hammer.m_pieces.Single(prefab => prefab.name == "custompiece_vines3").GetComponent<Piece>());
        menu.UpdateAvailableTags(Host.Hammer);
        Assert.Contains("Hanging", Labels(menu));
    }

    [Fact]
    public void BundleMaterialsGetTheGameShaderOrBecomeChestMaterials()
    {
        Texture2D leaves = new Texture2D(8, 8, TextureFormat.RGBA32, false);
        Texture2D bumps = new Texture2D(8, 8, TextureFormat.RGBA32, false);
        // The pot's shader is already "Custom/Piece", while the leaf and bark shaders are not.
        Material pot = new Material(new Shader("Custom/Piece", false, "_MainTex", "_Color")) { name = "pot", color = new Color(0.5f, 0.4f, 0.3f, 1f) };
        Material leaf = new Material(new Shader("Standard", false, "_MainTex", "_Color", "_BumpMap", "_Cutoff"))
        {
            name = "leaf",
            mainTexture = leaves,
            color = new Color(0.1f, 0.7f, 0.2f, 1f),
            mainTextureScale = new Vector2(2f, 3f),
            mainTextureOffset = new Vector2(0.5f, 0.25f),
        };
        leaf.SetTexture("_BumpMap", bumps);
        leaf.SetFloat("_Cutoff", 0.3f);
        Material bark = new Material(new Shader("Unlit/Texture", false, "_MainTex")) { name = "bark" };
        GameObject prefab = new GameObject("custompiece_test");
        prefab.AddComponent<MeshRenderer>().sharedMaterials = new[] { pot, leaf, null };
        GameObject branch = new GameObject("branch");
        branch.transform.SetParent(prefab.transform, false);
        branch.AddComponent<MeshRenderer>().sharedMaterials = new[] { leaf, bark };

        Materials.Apply(prefab);

        Material[] top = prefab.GetComponent<MeshRenderer>().sharedMaterials;
        Material[] below = branch.GetComponent<MeshRenderer>().sharedMaterials;
        // Even the pot material, which already had a piece shader, ends up on Host.PieceShader
        // under a renamed copy, and it keeps its colour without alpha testing.
        Assert.Same(Host.PieceShader, top[0].shader);
        Assert.Equal(pot.color, top[0].color);
        Assert.Equal("pot [PlantIt current shader]", top[0].name);
        Assert.False(top[0].IsKeywordEnabled("_ALPHATEST_ON"));
        Assert.Null(top[2]);
        // Both renderers share one converted leaf material, so a source material seen twice is
        // converted only once.
        Assert.Same(top[1], below[0]);

        Material converted = top[1];
        Assert.Same(Host.PieceShader, converted.shader);
        Assert.Equal("leaf [PlantIt current shader]", converted.name);
        Assert.Same(leaves, converted.mainTexture);
        Assert.Equal(leaf.color, converted.color);
        Assert.Equal(new Vector2(2f, 3f), converted.mainTextureScale);
        Assert.Equal(new Vector2(0.5f, 0.25f), converted.mainTextureOffset);
        Assert.Same(bumps, converted.GetTexture("_BumpMap"));
        Assert.Equal(0.3f, converted.GetFloat("_Cutoff"));
        // The converted leaf keeps its texture, colour, tiling, bump map and cutoff, and also gets
        // _Cull set to 0 and the _ALPHATEST_ON keyword.
        Assert.Equal(0f, converted.GetFloat("_Cull"));
        Assert.True(converted.IsKeywordEnabled("_ALPHATEST_ON"));
        // The bark shader has only _MainTex, so the converted bark gets white as its colour and
        // 0.5 as its cutoff.
        Assert.Equal(Color.white, below[1].color);
        Assert.Equal(0.5f, below[1].GetFloat("_Cutoff"));
        // The source material keeps its Standard shader, so conversion works on a copy.
        Assert.Equal("Standard", leaf.shader.name);
    }

    [Fact]
    public void CactusModelIsBuiltFromItsFile()
    {
        Piece piece = Cactus.GetComponent<Piece>();
        Assert.Equal("Wiggling Cactus", piece.m_name);
        Assert.Equal(new[] { 64, 64 }, new[] { piece.m_icon.texture.width, piece.m_icon.texture.height });
        Assert.Equal("No Pot", BuildMenu.Groups["plantit_wigglingcactus"]);

        SkinnedMeshRenderer model = Cactus.GetComponentInChildren<SkinnedMeshRenderer>();
        Transform[] bones = model.bones;
        Assert.Same(Cactus.transform, model.transform.parent);
        // Expected parents: bone0 under the model, bone1 under bone0, bone2 under bone1, bone3
        // under bone2, and bones 4 and 5 branching off bones 1 and 2.
        Assert.Equal(new[] { model.transform, bones[0], bones[1], bones[2], bones[1], bones[2] }, bones.Select(bone => bone.parent));
        Assert.Equal(0.3f, bones[4].localPosition.y, 5);
        Assert.Equal(1.2f, bones[5].position.y, 5);
        Assert.Equal(-0.4f, bones[5].position.x, 5);

        Assert.Equal(7, model.sharedMesh.vertices.Length);
        // Submesh 0 is a quad made of vertices 0–3, and submesh 1 is a triangle made of vertices
        // 4–6, which gives 7 vertices in all.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, model.sharedMesh.GetTriangles(0));
        Assert.Equal(new[] { 4, 5, 6 }, model.sharedMesh.GetTriangles(1));
        Material[] materials = model.sharedMaterials;
        Assert.All(materials, material => Assert.Same(Host.PieceShader, material.shader));
        Assert.Equal(new Color(0.9f, 0.4f, 0.6f, 1f), materials[1].color);
        Assert.Same(Texture2D.whiteTexture, materials[1].mainTexture);
        Assert.Equal(1f, materials[1].GetFloat("_MoveableObject"));
    }

    [Fact]
    public void CactusWigglesWhileALivingPlayerIsNear()
    {
        Player.GetAllPlayers().Clear();
        // The dead player is added beside the walker, so the walker is the only living player.
        Host.EnterWorld().m_health = 0f;
        Player walker = Host.EnterWorld();
        CactusWiggle wiggle = Cactus.GetComponent<CactusWiggle>();
        wiggle.enabled = true;
        Cactus.SendMessage("Start");
        Transform[] bones = Cactus.GetComponentInChildren<SkinnedMeshRenderer>().bones;
        Time.time = 100f;
        void Frame(float distance, float amount)
        {
            walker.transform.position = Cactus.transform.position + new Vector3(0f, 0f, distance);
            Time.time += 0.25f;
            Time.deltaTime = 0.25f;
            Cactus.SendMessage("Update");
            // Each frame moves Time on by 0.25 s, and every bone's z angle must equal
            // CactusMotion.Angle at a phase of Time.time × 1.25π.
            Assert.Equal(Enumerable.Range(0, bones.Length).Select(bone => CactusMotion.Angle(bone, Time.time * (Math.PI * 1.25), amount)),
                bones.Select(bone => bone.localRotation.eulerAngles.z));
        }

        // The amount moves by 0.625 per 0.25 s frame (2.5 per second) within 0 to 1: 0 at 4.1,
        // 0.625 at 3.9, then 1.25 clamped to 1 at 4.4; it falls to 0.375 at 4.6 and to 0 at 4.2,
        // and rises to 0.625 at 3. Wiggling starts somewhere between 3.9 and 4.1 and stops
        // somewhere between 4.4 and 4.6, which is why 4.4 keeps raising the amount while 4.2 keeps
        // lowering it.
        Frame(4.1f, 0f);
        Frame(3.9f, 0.625f);
        // At an amount of 0.625, bone 1 swings with an amplitude of 0.625 × 8 = 5 degrees.
        Assert.Equal(0.625f * 8f * (float)Math.Sin(Time.time * (Math.PI * 1.25)), bones[1].localRotation.eulerAngles.z, 5);
        Frame(4.4f, 1f);
        Frame(4.6f, 0.375f);
        Frame(4.2f, 0f);
        Frame(3f, 0.625f);

        wiggle.enabled = false;
        // Turning the component off puts every bone back to its rest rotation.
        Assert.All(bones, bone => Assert.Equal(Quaternion.identity, bone.localRotation));
    }

    [Fact]
    public void WithoutGraphicsNothingIsConvertedBuiltOrWiggled()
    {
        GraphicsDeviceType device = SystemInfo.graphicsDeviceType;
        // With a Null device, the material conversion, the model build, the icon and the wiggle
        // must all do nothing.
        SystemInfo.graphicsDeviceType = GraphicsDeviceType.Null;
        try
        {
            Material source = new Material(new Shader("Standard", false, "_MainTex")) { name = "leaf" };
            GameObject prefab = new GameObject("custompiece_server");
            prefab.AddComponent<MeshRenderer>().sharedMaterials = new[] { source };
            prefab.AddComponent<ZNetView>();
            Materials.Apply(prefab);
            CactusModel.Build(prefab);
            CactusWiggle wiggle = prefab.AddComponent<CactusWiggle>();
            prefab.SendMessage("Start");

            Assert.Same(source, Assert.Single(prefab.GetComponent<MeshRenderer>().sharedMaterials));
            Assert.Null(prefab.GetComponentInChildren<SkinnedMeshRenderer>());
            Assert.Null(CactusModel.Icon());
            Assert.False(wiggle.enabled);
        }
        finally
        {
            // The device type is restored even when an assertion fails, so later tests still run
            // with graphics.
            SystemInfo.graphicsDeviceType = device;
        }
    }
}
