// The host's part, for the example and the tests alike: Valheim's prefabs, BepInEx loading PlantIt,
// Jotunn telling it the prefabs are there, the hammer's build menu opened, and a player in the world.
using System.Linq;
using Jotunn.Managers;
using PlantIt;
using UnityEngine;

internal static class Host
{
    /// <summary>
    /// Material.HasProperty answers only from this list, so these names are the only properties of
    /// any material made from PieceShader.
    /// </summary>
    internal static readonly Shader PieceShader = new Shader("Custom/Piece", true,
        "_MainTex", "_Color", "_BumpMap", "_Cutoff", "_Cull", "_Glossiness", "_MoveableObject", "_EmissionColor");

    internal static PieceTable Hammer;
    internal static ItemDrop Wood;

    internal static void Start()
    {
        // The chest and Wood are handed to PrefabManager below, which keeps them by name for
        // GetPrefab.
        GameObject chest = new GameObject("piece_chest_wood");
        chest.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(PieceShader) { name = "woodchest" } };
        Wood = new GameObject("Wood").AddComponent<ItemDrop>();
        Hammer = new GameObject("_HammerPieceTable").AddComponent<PieceTable>();
        Piece workbench = new GameObject("piece_workbench").AddComponent<Piece>();
        workbench.m_name = "$piece_workbench";
        workbench.m_usageTag = Piece.UsageTagFlags.Crafting;
        workbench.m_resources = new[] { new Piece.Requirement { m_resItem = Wood, m_amount = 10, m_recover = true } };
        Piece repair = new GameObject("Repair").AddComponent<Piece>();
        repair.m_name = "$piece_repair";
        repair.m_repairPiece = true;
        Hammer.m_pieces.Add(workbench.gameObject);
        Hammer.m_pieces.Add(repair.gameObject);

        // AddComponent runs Plugin.Awake at once, which subscribes AddPieces. It must come before
        // the next line, which raises the event only once.
        new GameObject("BepInEx_Manager").AddComponent<Plugin>();
        PrefabManager.Instance.VanillaPrefabsLoaded(chest, Wood.gameObject, Hammer.gameObject);
    }

    internal static ByUsagePieceList OpenMenu()
    {
        // Every prefab in the table must carry a Piece, or a null entry here makes
        // UpdateAvailableTags throw.
        Hammer.m_availablePieces = Hammer.m_pieces.Select(prefab => prefab.GetComponent<Piece>()).ToList();
        ByUsagePieceList menu = new ByUsagePieceList("$tag_");
        menu.UpdateAvailableTags(Hammer);
        return menu;
    }

    internal static Player EnterWorld()
    {
        if (!ZNet.instance)
        {
            // Its Awake sets ZNet.instance, which ZNetView.IsValid checks. The check above keeps a
            // second call from making another.
            new GameObject("_ZNet").AddComponent<ZNet>();
        }
        // Player.Awake adds it to the list that GetAllPlayers returns.
        return new GameObject("Player").AddComponent<Player>();
    }
}
