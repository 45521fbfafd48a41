/*
 * Stores three serializable monster ids; ids returns them as a new list, leader first.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MonsterPick
{
    public int leaderId;
    public int secondId;
    public int thirdId;

    public List<int> ids
    {
        get { return new List<int> {leaderId, secondId, thirdId}; }
    }
}
