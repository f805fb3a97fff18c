// Stand-in for Jotunn, the Valheim modding library, which isn't served here: the prefab and piece
// managers and the piece configs that PlantIt calls, registering pieces into the game's tables.
using System;
using System.Collections.Generic;
using System.Linq;
using Jotunn.Configs;
using Jotunn.Entities;
using UnityEngine;

namespace Jotunn.Configs
{
    public sealed class PieceConfig
    {
        public string Name { get; set; }
        public Sprite Icon { get; set; }
        public string PieceTable { get; set; }
        public RequirementConfig[] Requirements { get; set; } = new RequirementConfig[0];
    }

    public sealed class RequirementConfig
    {
        /// <summary>
        /// amountPerLevel is dropped in this stub. Jotunn keeps it as the config's AmountPerLevel.
        /// </summary>
        public RequirementConfig(string item, int amount, int amountPerLevel, bool recover)
        {
            Item = item;
            Amount = amount;
            Recover = recover;
        }

        public string Item { get; }
        public int Amount { get; }
        public bool Recover { get; }
    }
}

namespace Jotunn.Entities
{
    public sealed class CustomPiece
    {
        /// <summary>
        /// fixReference is ignored here. In Jotunn, true has the prefab's mock references replaced
        /// with vanilla ones.
        /// </summary>
        public CustomPiece(GameObject piecePrefab, bool fixReference, PieceConfig pieceConfig)
        {
            PiecePrefab = piecePrefab;
            PieceConfig = pieceConfig;
        }

        public GameObject PiecePrefab { get; }
        public PieceConfig PieceConfig { get; }
    }
}

namespace Jotunn.Managers
{
    public sealed class PrefabManager
    {
        private readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.Ordinal);

        public static PrefabManager Instance { get; } = new PrefabManager();

        public static event Action OnVanillaPrefabsAvailable;

        public GameObject GetPrefab(string name) => prefabs.TryGetValue(name, out GameObject prefab) ? prefab : null;

        // Every empty prefab gets a ZNetView here, whatever the flag: a placed piece is synced by one.
        public GameObject CreateEmptyPrefab(string name, bool flag)
        {
            // In Jotunn the flag decides whether the ZNetView is added, and false leaves it out.
            GameObject prefab = new GameObject(name);
            prefab.AddComponent<ZNetView>();
            return prefab;
        }

        // The game has loaded its prefabs: keep them by name and tell the mods.
        public void VanillaPrefabsLoaded(params GameObject[] vanilla)
        {
            foreach (GameObject prefab in vanilla)
            {
                prefabs[prefab.name] = prefab;
            }
            OnVanillaPrefabsAvailable?.Invoke();
        }
    }

    public sealed class PieceManager
    {
        public static PieceManager Instance { get; } = new PieceManager();

        public void AddPiece(CustomPiece customPiece)
        {
            GameObject prefab = customPiece.PiecePrefab;
            PieceConfig config = customPiece.PieceConfig;
            Piece piece = prefab.GetComponent<Piece>();
            if (!piece)
            {
                piece = prefab.AddComponent<Piece>();
                piece.m_name = prefab.name;
            }
            if (config.Name != null)
            {
                piece.m_name = config.Name;
            }
            if (config.Icon)
            {
                piece.m_icon = config.Icon;
            }
            piece.m_resources = config.Requirements.Select(requirement => new Piece.Requirement
            {
                m_resItem = PrefabManager.Instance.GetPrefab(requirement.Item).GetComponent<ItemDrop>(),
                m_amount = requirement.Amount,
                m_recover = requirement.Recover,
            }).ToArray();
            // Pieces join the table at once here. Jotunn adds registered pieces to their tables
            // later, when the game's object database loads.
            PrefabManager.Instance.GetPrefab(config.PieceTable).GetComponent<PieceTable>().m_pieces.Add(prefab);
        }
    }
}
