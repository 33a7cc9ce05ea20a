/*
 * Serializable holder for the list of runtime tiles forming a board.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BoardState
{
    [SerializeField] public List<RuntimeTile> Board = new List<RuntimeTile>();
}
