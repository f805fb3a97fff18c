/*
 * Registers PlantIt's build pieces with Jotunn once the game's prefabs exist. Each catalog entry's
 * prefab is loaded from an embedded bundle, given its materials and added to the hammer with a
 * single-item cost. One more piece, the Wiggling Cactus, is built in code. Awake must run before
 * the vanilla prefabs are announced, because AddPieces runs only from that event.
 */
using System.Collections.Generic;
using BepInEx;
using HarmonyLib;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using UnityEngine;

namespace PlantIt
{
    [BepInPlugin(Guid, "PlantIt", "1.0.0")]
    [BepInDependency("com.jotunn.jotunn")]
    public sealed class Plugin : BaseUnityPlugin
    {
        private const string Guid = "com.plantit.plantit";
        private const string PieceTable = "_HammerPieceTable";

        private void Awake()
        {
            new Harmony(Guid).PatchAll(typeof(Plugin).Assembly);
            PrefabManager.OnVanillaPrefabsAvailable += AddPieces;
        }

        private void AddPieces()
        {
            // Unsubscribing first keeps a second raise of the event from adding every piece again.
            PrefabManager.OnVanillaPrefabsAvailable -= AddPieces;
            Materials.Prepare();
            Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
            foreach (Entry entry in Catalog.Entries)
            {
                // Bundles are cached by name, so entries that share one read the embedded
                // resource, named "PlantIt." plus the bundle name, only once.
                if (!bundles.TryGetValue(entry.Bundle, out AssetBundle bundle))
                {
                    bundle = AssetBundle.LoadFromStream(typeof(Plugin).Assembly.GetManifestResourceStream("PlantIt." + entry.Bundle));
                    bundles.Add(entry.Bundle, bundle);
                }
                GameObject prefab = bundle.LoadAsset<GameObject>(entry.Prefab);
                Materials.Apply(prefab);
                AddPiece(prefab, entry.Category, new PieceConfig(), entry.Item, entry.Amount, entry.Recover);
            }

            GameObject cactus = PrefabManager.Instance.CreateEmptyPrefab("plantit_wigglingcactus", false);
            CactusModel.Build(cactus);
            cactus.AddComponent<CactusWiggle>();
            // The cactus goes in the "No Pot" group and costs 2 Wood, which are recovered.
            AddPiece(cactus, "No Pot", new PieceConfig { Name = "Wiggling Cactus", Icon = CactusModel.Icon() }, "Wood", 2, true);
        }

        private static void AddPiece(GameObject prefab, string group, PieceConfig config, string item, int amount, bool recover)
        {
            config.PieceTable = PieceTable;
            config.Requirements = new[] { new RequirementConfig(item, amount, 0, recover) };
            PieceManager.Instance.AddPiece(new CustomPiece(prefab, false, config));
            // Groups are keyed by prefab name, so a later piece with the same name replaces the
            // earlier group.
            BuildMenu.Groups[prefab.name] = group;
        }
    }
}
