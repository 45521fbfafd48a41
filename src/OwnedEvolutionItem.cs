/*
 * Plain data record: an id, an amount and two related ids.
 */
using UnityEngine;

class OwnedEvolutionItem
{
    public int id;
    public int amount;
    public int player_id;
    public int evolution_item_id;

}
