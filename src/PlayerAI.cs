/*
 * A PlayerOffline subclass that adds no members of its own.
 */
using UnityEngine;

public class PlayerAI : PlayerOffline
{
}
