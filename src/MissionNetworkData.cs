/*
 * Holds an id and three integer lists, each starting empty.
 */
using System.Collections.Generic;
using UnityEngine;

class MissionNetworkData
{
    public int id;

    public List<int> activated = new List<int>();

    public List<int> completed = new List<int>();

    public List<int> claimed = new List<int>();
}
