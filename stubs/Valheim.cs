// Stand-in for Valheim, the game that PlantIt is a mod of, which can't be had here: only the members
// that PlantIt, its example and its tests call, doing what they expect of the game.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Piece : MonoBehaviour
{
    [Flags]
    public enum UsageTagFlags
    {
        None = 0,
        Crafting = 1,
        Building = 2,
        Furniture = 4,
    }

    public sealed class Requirement
    {
        public ItemDrop m_resItem;
        public int m_amount;
        public bool m_recover;
    }

    public string m_name = "";
    public Sprite m_icon;
    public Requirement[] m_resources = new Requirement[0];
    public UsageTagFlags m_usageTag;
    public bool m_repairPiece;
    public bool m_removePiece;
}

public class ItemDrop : MonoBehaviour
{
}

public class PieceTable : MonoBehaviour
{
    public List<GameObject> m_pieces = new List<GameObject>();
    public List<Piece> m_availablePieces = new List<Piece>();
}

// The build menu's tabs: one a usage tag, shown while an available piece carries it.
public class ByUsagePieceList
{
    private Piece.UsageTagFlags[] m_usageTags;
    private string[] m_usageTagDisplayNames;
    public List<int> m_availableTags = new List<int>();

    public ByUsagePieceList(string tokenPrefix)
    {
        m_usageTags = new[] { Piece.UsageTagFlags.Crafting, Piece.UsageTagFlags.Building, Piece.UsageTagFlags.Furniture };
        m_usageTagDisplayNames = m_usageTags.Select(tag => tokenPrefix + tag.ToString().ToLowerInvariant()).ToArray();
    }

    public string GetTagDisplayName(int tagId) => m_usageTagDisplayNames[tagId];

    public void UpdateAvailableTags(PieceTable pieceTable)
    {
        m_availableTags.Clear();
        for (int tag = 0; tag < m_usageTags.Length; tag++)
        {
            if (pieceTable.m_availablePieces.Any(piece => (piece.m_usageTag & m_usageTags[tag]) != 0))
            {
                m_availableTags.Add(tag);
            }
        }
    }

    public void GetAvailablePiecesWithTag(int tagId, PieceTable pieceTable, IList<Piece> resultOut)
    {
        foreach (Piece piece in pieceTable.m_availablePieces)
        {
            if ((piece.m_usageTag & m_usageTags[tagId]) != 0)
            {
                resultOut.Add(piece);
            }
        }
    }
}

public static class Utils
{
    // Nothing is instantiated here: a piece's object is its prefab.
    public static string GetPrefabName(GameObject gameObject) => gameObject.name;
}

// The game's network session: its clock, and the objects it syncs.
public class ZNet : MonoBehaviour
{
    public static ZNet instance { get; private set; }

    private void Awake() => instance = this;

    public double GetTimeSeconds() => Time.time;
}

public class ZNetView : MonoBehaviour
{
    public bool IsValid() => ZNet.instance;
}

public class Player : MonoBehaviour
{
    private static readonly List<Player> players = new List<Player>();

    public float m_health = 25f;

    private void Awake() => players.Add(this);

    public static List<Player> GetAllPlayers() => players;

    public bool IsDead() => m_health <= 0f;
}
