/*
 * Starts PlantIt under the host and prints each build-menu tab with its pieces and their costs. It
 * then moves a player from 8 m to 2 m from the Wiggling Cactus and back, printing one bone's angle
 * each frame. Host.Start must run first so the plug-in's pieces exist before the menu is opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlantIt;
using UnityEngine;
using UnityEngine.Rendering;

Host.Start();
Console.WriteLine(SystemInfo.graphicsDeviceType == GraphicsDeviceType.Null
    ? "PlantIt started on a dedicated server (-nographics)" : "PlantIt started on a client");

ByUsagePieceList menu = Host.OpenMenu();
foreach (int tag in menu.m_availableTags)
{
    List<Piece> pieces = new List<Piece>();
    menu.GetAvailablePiecesWithTag(tag, Host.Hammer, pieces);
    Console.WriteLine();
    Console.WriteLine($"{menu.GetTagDisplayName(tag)} ({pieces.Count} listed)");
    foreach (Piece piece in pieces)
    {
        string cost = string.Join(", ", piece.m_resources.Select(requirement =>
            $"{requirement.m_resItem.name} x{requirement.m_amount}{(requirement.m_recover ? ", recoverable" : "")}"));
        Console.WriteLine($"  {piece.m_name}: {(cost.Length > 0 ? cost : "free")}");
    }
}

Console.WriteLine();
// Single throws unless the plug-in added exactly one piece with this name to the hammer.
GameObject cactus = Host.Hammer.m_pieces.Single(prefab => prefab.name == "plantit_wigglingcactus");
Player player = Host.EnterWorld();
// Nothing here calls Start on its own, so it is sent by hand once the player and ZNet exist.
cactus.SendMessage("Start");
CactusWiggle wiggle = cactus.GetComponent<CactusWiggle>();
SkinnedMeshRenderer model = cactus.GetComponentInChildren<SkinnedMeshRenderer>();
if (!model)
{
    Console.WriteLine($"The Wiggling Cactus has no model here, and its wiggle is {(wiggle.enabled ? "on" : "off")}.");
    return;
}
// Needs a model with at least five bones.
Transform bone = model.bones[4];
string Angle() => $"bone 4 at {bone.localRotation.eulerAngles.z + 0f,6:0.00}°"; // + 0f: no "-0.00"
Console.WriteLine("A player walks up to the Wiggling Cactus and away again:");
for (int frame = 0; frame <= 48; frame++)
{
    // Frame 0 gives 2 + 24 × 0.25 = 8 m, frame 24 gives 2 m, and frame 48 gives 8 m again.
    float distance = 2f + Math.Abs(24 - frame) * 0.25f;
    player.transform.position = cactus.transform.position + new Vector3(distance, 0f, 0f);
    // Time is set before each Update, so the wiggle sees a steady 0.1 s step, and frame 48 runs at
    // 4.8 s.
    Time.time = frame * 0.1f;
    Time.deltaTime = 0.1f;
    cactus.SendMessage("Update");
    Console.WriteLine($"  {Time.time,4:0.0} s  {distance,4:0.00} m  {Angle()}");
}
wiggle.enabled = false;
Console.WriteLine($"Wiggle disabled: {Angle()}");
