/*
 * Adds four extra build-menu categories for PlantIt pieces by patching the game's ByUsagePieceList
 * with Harmony. The constructor postfix appends the category tokens to the tag display-name array,
 * so each token's position there becomes its tag id. GetTagDisplayName turns a token into its
 * readable label. UpdateAvailableTags shows or hides each category depending on whether any
 * available piece belongs to it. GetAvailablePiecesWithTag is taken over for these ids to list
 * only that category's pieces. Membership comes from BuildMenu.Groups, keyed by prefab name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;

namespace PlantIt
{
    internal static class BuildMenu
    {
        /// <summary>
        /// Labels and Tokens are parallel arrays: index i of one pairs with index i of the other,
        /// so both must keep the same length and order.
        /// </summary>
        internal static readonly string[] Labels = { "Misc.", "Hanging", "No Pot", "Potted" };
        internal static readonly string[] Tokens = { "$plantit_misc", "$plantit_hanging", "$plantit_nopot", "$plantit_potted" };
        /// <summary>
        /// Maps a prefab name to one of the Labels strings; the ordinal comparer means names match
        /// only with identical case and spelling.
        /// </summary>
        internal static readonly Dictionary<string, string> Groups = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>
        /// True only when the piece exists, its prefab name has an entry in Groups and that entry
        /// equals group exactly; a null or destroyed piece fails through Unity's object-to-bool
        /// conversion before any lookup.
        /// </summary>
        internal static bool Contains(Piece piece, string group)
        {
            return piece && Groups.TryGetValue(Utils.GetPrefabName(piece.gameObject), out string found)
                && found == group;
        }
    }

    [HarmonyPatch(typeof(ByUsagePieceList), MethodType.Constructor, new[] { typeof(string) })]
    internal static class AddPlantItGroups
    {
        // Harmony injects the private fields through the triple-underscore parameter names, and
        // ref lets the postfix replace them with the longer arrays.
        private static void Postfix(ref Piece.UsageTagFlags[] ___m_usageTags, ref string[] ___m_usageTagDisplayNames)
        {
            foreach (string token in BuildMenu.Tokens)
            {
                // Skipping tokens that are already present keeps each token at a single tag id.
                if (!___m_usageTagDisplayNames.Contains(token))
                {
                    // Both arrays grow by one together, so a token's index in the display names is
                    // also the index of its flags entry; the added flags entry is the enum's
                    // default zero.
                    ___m_usageTags = ___m_usageTags.Concat(new Piece.UsageTagFlags[1]).ToArray();
                    ___m_usageTagDisplayNames = ___m_usageTagDisplayNames.Concat(new[] { token }).ToArray();
                }
            }
        }
    }

    [HarmonyPatch(typeof(ByUsagePieceList), "GetTagDisplayName")]
    internal static class PlantItGroupLabels
    {
        private static void Postfix(ref string __result)
        {
            // For example "$plantit_hanging" is at index 1 of Tokens, so the result becomes
            // Labels[1], "Hanging"; any other name gives -1 and passes through unchanged.
            int index = Array.IndexOf(BuildMenu.Tokens, __result);
            if (index >= 0)
            {
                __result = BuildMenu.Labels[index];
            }
        }
    }

    [HarmonyPatch(typeof(ByUsagePieceList), "UpdateAvailableTags")]
    internal static class PlantItAvailableGroups
    {
        private static void Postfix(PieceTable pieceTable, string[] ___m_usageTagDisplayNames, List<int> ___m_availableTags)
        {
            for (int i = 0; i < BuildMenu.Tokens.Length; i++)
            {
                // The tag id is the token's position in the display names; it is -1 when the
                // constructor postfix did not append the token, and then there is no tab to show
                // or hide.
                int tag = Array.IndexOf(___m_usageTagDisplayNames, BuildMenu.Tokens[i]);
                if (tag < 0)
                {
                    continue;
                }
                // Tokens[i] and Labels[i] are used together here, relying on the two arrays
                // staying parallel.
                if (pieceTable.m_availablePieces.Any(piece => BuildMenu.Contains(piece, BuildMenu.Labels[i])))
                {
                    // The Contains check keeps the tag from being listed twice; Remove on a tag
                    // that is not listed simply does nothing.
                    if (!___m_availableTags.Contains(tag))
                    {
                        ___m_availableTags.Add(tag);
                    }
                }
                else
                {
                    ___m_availableTags.Remove(tag);
                }
            }
        }
    }

    [HarmonyPatch(typeof(ByUsagePieceList), "GetAvailablePiecesWithTag")]
    internal static class PlantItGroupFilter
    {
        private static bool Prefix(int tagId, PieceTable pieceTable, IList<Piece> resultOut, string[] ___m_usageTagDisplayNames)
        {
            // Ids outside the display-name array are left to the game's own method.
            if (tagId < 0 || tagId >= ___m_usageTagDisplayNames.Length)
            {
                return true;
            }
            // The index found in Tokens is reused to pick the matching label from Labels.
            int group = Array.IndexOf(BuildMenu.Tokens, ___m_usageTagDisplayNames[tagId]);
            if (group < 0)
            {
                return true;
            }
            foreach (Piece piece in pieceTable.m_availablePieces)
            {
                // Repair and remove pieces are added to every PlantIt category, so those tools
                // stay reachable while such a tab is open.
                if (BuildMenu.Contains(piece, BuildMenu.Labels[group]) || piece.m_repairPiece || piece.m_removePiece)
                {
                    resultOut.Add(piece);
                }
            }
            // Returning false skips the game's method, so it does not add its own pieces to
            // resultOut.
            return false;
        }
    }
}
