/*
 * Shows floating damage numbers using a fixed pool of prefab instances created in Awake. DoDamage
 * either updates the entry already showing a given Id or claims an inactive entry, records it in
 * lookUp and places it on the HUD camera over the world position. Update adds frame time to the t
 * of each active entry, then hides the entry and drops its Id from lookUp once t reaches timeout.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleHUDDamageManager : MonoBehaviour
{
    [SerializeField]
    GameObject DamageHUDPrefab;

    List<BattleDamageHelper> pool;

    /// <summary>
    /// Maps an Id to the pooled entry now showing it, so repeated hits on the same Id update one
    /// label instead of taking another entry.
    /// </summary>
    Dictionary<int, BattleDamageHelper> lookUp = new Dictionary<int, BattleDamageHelper>();

    public static BattleHUDDamageManager Instance { get; private set; }
    const int poolCapacity = 10;
    [SerializeField]
    float timeout = 2f;

    void Awake()
    {
        Instance = this;

        pool = new List<BattleDamageHelper>();

        // All entries are created up front, inactive and parented under this manager; DoDamage
        // never grows the pool past poolCapacity.
        for (int i = 0; i < poolCapacity; i++)
        {
            GameObject go = Instantiate(DamageHUDPrefab) as GameObject;
            go.SetActive(false);
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            pool.Add(go.GetComponent<BattleDamageHelper>());
        }
    }

    void Update()
    {
        for (int i = 0; i < pool.Count; i++)
        {
            if (!pool[i].gameObject.activeSelf) continue;
            pool[i].t += Time.deltaTime;
            // Deactivation and removal from lookUp happen together here and in DoDamage, so an Id
            // in lookUp points at an entry that has not yet been hidden by this code.
            if (pool[i].t >= timeout)
            {
                lookUp.Remove(pool[i].Id);
                pool[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Leaves index untouched when every entry is active, so DoDamage's starting value of 0 becomes
    /// the fallback.
    /// </summary>
    void GetUsableIndex(ref int index)
    {
        for (int i = 0; i < pool.Count; i++)
        {
            if (pool[i].gameObject.activeSelf) continue;
            index = i;
            break;
        }
    }

    public void DoDamage(int Id, int Damage, Vector3 position)
    {
        if (lookUp.ContainsKey(Id))
        {
            lookUp[Id].DoDamage(Damage);
            Camera hudCamera = UICamera.currentCamera;
            Camera playCamera = Camera.main;

            // Projects through the main camera to viewport coordinates, then sets z to one unit
            // past the HUD camera's near plane so ViewportToWorldPoint lands just in front of the
            // HUD camera.
            var vpos = playCamera.WorldToViewportPoint(position);
            vpos.z = hudCamera.nearClipPlane + 1f;
            lookUp[Id].transform.position = hudCamera.ViewportToWorldPoint(vpos);
        }
        else
        {
            int index = 0;
            GetUsableIndex(ref index);
            // If every entry was active and index fell back to 0, an entry that is still showing
            // is reused: it is hidden and its old Id removed first, as on its timeout.
            if (pool[index].gameObject.activeSelf)
            {
                lookUp.Remove(pool[index].Id);
                pool[index].gameObject.SetActive(false);
            }
            pool[index].Id = Id;
            pool[index].DoDamage(Damage);
            lookUp.Add(Id, pool[index]);

            Camera hudCamera = UICamera.currentCamera;
            Camera playCamera = Camera.main;

            var vpos = playCamera.WorldToViewportPoint(position);
            vpos.z = hudCamera.nearClipPlane + 1f;
            pool[index].transform.position = hudCamera.ViewportToWorldPoint(vpos);
        }
    }
}
