/*
 * Row holding only a player prefab name.
 */
using UnityEngine;

public class CsvUserRecord : CsvFile
{
    public string player_prefab;
}
