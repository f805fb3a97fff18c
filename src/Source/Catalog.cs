/*
 * Holds a fixed table with one record per PlantIt piece: a bundle name, the prefab name, a
 * build-menu category and an item cost with a recover flag. Entry is an immutable record filled
 * only through its constructor, and Catalog.Entries lists all the records. Every Category value is
 * spelled exactly like one of the four strings in BuildMenu.Labels, which are the values
 * BuildMenu.Contains compares a piece's group against.
 */
namespace PlantIt
{
    /// <summary>
    /// Sealed record whose fields are all readonly and assigned once in the constructor, so an
    /// entry cannot change after it is created.
    /// </summary>
    internal sealed class Entry
    {
        /// <summary>
        /// Seven distinct values appear: plantset4, custompiece_plantsetfixedcolliders,
        /// custompiece_plantset2, plantset3, stumpsandlogs, misc and pottedsucculents, each shared
        /// by a run of consecutive entries.
        /// </summary>
        internal readonly string Bundle;
        /// <summary>
        /// Names from the stumpsandlogs, misc and pottedsucculents bundles begin with "$" and the
        /// others do not; an ordinal lookup such as the one on BuildMenu.Groups only matches the
        /// exact text including that prefix and its case.
        /// </summary>
        internal readonly string Prefab;
        /// <summary>
        /// Always one of "Misc.", "Hanging", "No Pot" or "Potted"; the trailing period in "Misc."
        /// is part of the label, so a spelling that differs at all matches no label in BuildMenu.
        /// </summary>
        internal readonly string Category;
        /// <summary>
        /// Every entry in the table uses "Wood".
        /// </summary>
        internal readonly string Item;
        /// <summary>
        /// Most entries use 2; logs and medium grass or dirt blocks use 5; the stump table, large
        /// grass or dirt blocks and the black pine use 10.
        /// </summary>
        internal readonly int Amount;
        /// <summary>
        /// True on every entry in the table.
        /// </summary>
        internal readonly bool Recover;

        /// <summary>
        /// Arguments come in the same order as the fields and are stored without any checks, so
        /// null strings or negative amounts are kept as given.
        /// </summary>
        internal Entry(string bundle, string prefab, string category, string item, int amount, bool recover)
        {
            Bundle = bundle;
            Prefab = prefab;
            Category = category;
            Item = item;
            Amount = amount;
            Recover = recover;
        }
    }

    internal static class Catalog
    {
        /// <summary>
        /// readonly fixes only the array reference; individual elements could still be replaced in
        /// place.
        /// </summary>
        internal static readonly Entry[] Entries = new Entry[]
        {
            new Entry("plantset4", "custompiece_fancypot", "Misc.", "Wood", 2, true),
            new Entry("plantset4", "custompiece_fancypotL", "Misc.", "Wood", 2, true),
            new Entry("plantset4", "custompiece_hangingpot_large", "Misc.", "Wood", 2, true),
            new Entry("plantset4", "custompiece_hangingpot_small", "Misc.", "Wood", 2, true),
            new Entry("plantset4", "custompiece_TCpot1", "Misc.", "Wood", 2, true),
            new Entry("plantset4", "custompiece_TCpot1L", "Misc.", "Wood", 2, true),
            new Entry("plantset4", "custompiece_TCpot2", "Misc.", "Wood", 2, true),
            new Entry("plantset4", "custompiece_TCpot2L", "Misc.", "Wood", 2, true),
            new Entry("plantset4", "custompiece_TCpot3", "Misc.", "Wood", 2, true),
            new Entry("plantset4", "custompiece_TCpot3L", "Misc.", "Wood", 2, true),
            new Entry("plantset4", "custompiece_TCpotrectangle", "Misc.", "Wood", 2, true),
            new Entry("plantset4", "custompiece_TCpotrectangleL", "Misc.", "Wood", 2, true),
            new Entry("plantset4", "custompiece_TCpotsquare", "Misc.", "Wood", 2, true),
            new Entry("plantset4", "custompiece_TCpotsquareL", "Misc.", "Wood", 2, true),
            new Entry("plantset4", "custompiece_vines3", "Hanging", "Wood", 2, true),
            new Entry("plantset4", "custompiece_vines4", "Hanging", "Wood", 2, true),
            new Entry("plantset4", "custompiece_vines5", "Hanging", "Wood", 2, true),
            new Entry("plantset4", "custompiece_vines6", "Hanging", "Wood", 2, true),
            new Entry("plantset4", "custompiece_vines7", "Hanging", "Wood", 2, true),
            new Entry("plantset4", "custompiece_vines8", "No Pot", "Wood", 2, true),
            new Entry("plantset4", "custompiece_vines9", "No Pot", "Wood", 2, true),
            new Entry("plantset4", "custompiece_vines10", "Hanging", "Wood", 2, true),
            new Entry("plantset4", "custompiece_vines11", "Hanging", "Wood", 2, true),
            new Entry("plantset4", "custompiece_vines12", "Hanging", "Wood", 2, true),
            new Entry("plantset4", "custompiece_vinesvanilla", "Hanging", "Wood", 2, true),
            new Entry("plantset4", "custompiece_vinesvanillabig", "Hanging", "Wood", 2, true),
            new Entry("plantset4", "custompiece_vinesvanillastretched", "Hanging", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_birdofparadise", "Potted", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_bonsai", "Potted", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_coffeeplant", "Potted", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_fiddleleaf", "Potted", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_littlehouseplant", "Potted", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_orchid", "Potted", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_spikyplant", "Potted", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_umbrellapalm", "Potted", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_barrelcactus", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_cactus1", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_cactus1.2", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_cactus2", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_desertlily", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_desertmarigold", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_evergladespalm", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_hibiscusflower", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_ivorycanepalm", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_ladypalm", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_pricklypear", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantsetfixedcolliders", "custompiece_venusflytrap", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantset2", "custompiece_aeonium", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantset2", "custompiece_aloe", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantset2", "custompiece_bromeliad", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantset2", "custompiece_ivy1", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantset2", "custompiece_ivy1.2", "No Pot", "Wood", 2, true),
            new Entry("custompiece_plantset2", "custompiece_rubberfig", "Potted", "Wood", 2, true),
            new Entry("custompiece_plantset2", "custompiece_tallhouseplant", "Potted", "Wood", 2, true),
            new Entry("custompiece_plantset2", "custompiece_vines1.2", "Hanging", "Wood", 2, true),
            new Entry("custompiece_plantset2", "custompiece_vines1", "Hanging", "Wood", 2, true),
            new Entry("plantset3", "custompiece_aeoniums", "Potted", "Wood", 2, true),
            new Entry("plantset3", "custompiece_bamboo", "Potted", "Wood", 2, true),
            new Entry("plantset3", "custompiece_cattail", "No Pot", "Wood", 2, true),
            new Entry("plantset3", "custompiece_coolpot", "Potted", "Wood", 2, true),
            new Entry("plantset3", "custompiece_hangingplant", "Hanging", "Wood", 2, true),
            new Entry("plantset3", "custompiece_hangingplant1.2", "Hanging", "Wood", 2, true),
            new Entry("plantset3", "custompiece_kelp", "No Pot", "Wood", 2, true),
            new Entry("plantset3", "custompiece_kelpbig", "No Pot", "Wood", 2, true),
            new Entry("plantset3", "custompiece_miscplant1", "Potted", "Wood", 2, true),
            new Entry("plantset3", "custompiece_miscplant2", "Potted", "Wood", 2, true),
            new Entry("plantset3", "custompiece_orchid2", "Potted", "Wood", 2, true),
            new Entry("plantset3", "custompiece_pottedcactus1", "Potted", "Wood", 2, true),
            new Entry("plantset3", "custompiece_pottedcactus2", "Potted", "Wood", 2, true),
            new Entry("plantset3", "custompiece_rosevine", "No Pot", "Wood", 2, true),
            new Entry("plantset3", "custompiece_smallpottedplant", "Potted", "Wood", 2, true),
            new Entry("plantset3", "custompiece_tallflowerbush", "No Pot", "Wood", 2, true),
            new Entry("plantset3", "custompiece_vines2", "No Pot", "Wood", 2, true),
            new Entry("plantset3", "custompiece_weirdflowers", "Potted", "Wood", 2, true),
            new Entry("stumpsandlogs", "$custompiece_stump1", "Misc.", "Wood", 2, true),
            new Entry("stumpsandlogs", "$custompiece_stump2", "Misc.", "Wood", 2, true),
            new Entry("stumpsandlogs", "$custompiece_stump3", "Misc.", "Wood", 2, true),
            new Entry("stumpsandlogs", "$custompiece_stump4", "Misc.", "Wood", 2, true),
            new Entry("stumpsandlogs", "$custompiece_stump5", "Misc.", "Wood", 2, true),
            new Entry("stumpsandlogs", "$custompiece_stump6", "Misc.", "Wood", 2, true),
            new Entry("stumpsandlogs", "$custompiece_stump7", "Misc.", "Wood", 2, true),
            new Entry("stumpsandlogs", "$custompiece_log1", "Misc.", "Wood", 5, true),
            new Entry("stumpsandlogs", "$custompiece_log2", "Misc.", "Wood", 5, true),
            new Entry("stumpsandlogs", "$custompiece_log3", "Misc.", "Wood", 5, true),
            new Entry("stumpsandlogs", "$custompiece_log4", "Misc.", "Wood", 5, true),
            new Entry("stumpsandlogs", "$custompiece_log5", "Misc.", "Wood", 5, true),
            new Entry("stumpsandlogs", "$custompiece_stumptable", "Misc.", "Wood", 10, true),
            new Entry("misc", "$custompiece_grassblock_small", "Misc.", "Wood", 2, true),
            new Entry("misc", "$custompiece_grassblock_medium", "Misc.", "Wood", 5, true),
            new Entry("misc", "$custompiece_grassblock_large", "Misc.", "Wood", 10, true),
            new Entry("misc", "$custompiece_dirtblock_small", "Misc.", "Wood", 2, true),
            new Entry("misc", "$custompiece_dirtblock_medium", "Misc.", "Wood", 5, true),
            new Entry("misc", "$custompiece_dirtblock_large", "Misc.", "Wood", 10, true),
            new Entry("misc", "$custompiece_blackpine", "No Pot", "Wood", 10, true),
            new Entry("pottedsucculents", "$custompiece_s1_roundcactuspinkflowers", "Potted", "Wood", 2, true),
            new Entry("pottedsucculents", "$custompiece_s2_tallcactusredflower", "Potted", "Wood", 2, true),
            new Entry("pottedsucculents", "$custompiece_s3_pottedpricklypear", "Potted", "Wood", 2, true),
            new Entry("pottedsucculents", "$custompiece_s4_snakeplant", "Potted", "Wood", 2, true),
            new Entry("pottedsucculents", "$custompiece_s5_aloe", "Potted", "Wood", 2, true),
            new Entry("pottedsucculents", "$custompiece_s6_pachy", "Potted", "Wood", 2, true),
            new Entry("pottedsucculents", "$custompiece_s7_calisunset", "Potted", "Wood", 2, true),
            new Entry("pottedsucculents", "$custompiece_s8_towercactus", "Potted", "Wood", 2, true),
            new Entry("pottedsucculents", "$custompiece_s9_whiteflowers", "Potted", "Wood", 2, true),
            new Entry("pottedsucculents", "$custompiece_s10_fatboi", "Potted", "Wood", 2, true),
            new Entry("pottedsucculents", "$custompiece_s11_cLehmannii", "Potted", "Wood", 2, true),
            new Entry("pottedsucculents", "$custompiece_s12_splitrocks", "Potted", "Wood", 2, true),
            new Entry("pottedsucculents", "$custompiece_s13_roundcactusyellowflowers", "Potted", "Wood", 2, true),
            new Entry("pottedsucculents", "$custompiece_s14_roseaeonium", "Potted", "Wood", 2, true),
            new Entry("pottedsucculents", "$custompiece_s15_euphorbia", "Potted", "Wood", 2, true),
        };
    }
}
