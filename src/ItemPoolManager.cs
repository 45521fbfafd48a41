/*
 * Keeps named pools of inactive copies of prefabs, all parented under this object, and hands out a
 * free copy on request, cloning a new one when every copy is still active. Awake builds
 * gameObjectPool from the inspector list pooledObject. Index 0 of each list is a template that is
 * cloned to grow the pool and is never handed out, since every search starts at index 1. Most Use
 * methods call GetIndexToUse to pick a slot, then place and configure the object and activate it;
 * an object becomes free again only when something deactivates it. Some methods return a component
 * without activating it and leave that to the caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPoolManager : MonoBehaviour {

    /// <summary>
    /// Set only by the first Awake; a later instance still builds its own pools but cannot be
    /// reached through this field.
    /// </summary>
    public static ItemPoolManager Instance;

    /// <summary>
    /// Maps a pool name to its objects; index 0 is the template, and an object counts as free when
    /// it is inactive.
    /// </summary>
    public Dictionary<string, List<GameObject>> gameObjectPool = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// Filled in the inspector; each entry's name becomes a dictionary key, so two entries with the
    /// same name make Add throw in Awake.
    /// </summary>
    public List<PoolItem> pooledObject = new List<PoolItem>(); 

    void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }

        for(int i = 0; i < pooledObject.Count; i++)
        {
            List<GameObject> pool = new List<GameObject>();

            // The first copy is made from the prefab itself and becomes the template that
            // CreateItemIntoPool clones.
            pool.Add((GameObject) Instantiate(pooledObject[i].Item, Vector3.zero, Quaternion.identity));
            pool[pool.Count - 1].transform.parent = gameObject.transform;
            pool[pool.Count - 1].SetActive(false);

            gameObjectPool.Add(pooledObject[i].name, pool);

            // Runs initialAmountToPool - 1 times because the template already counts as one. With
            // 5, the pool ends with 5 objects, of which 4 can be handed out because index 0 never
            // is. With 0 or less, the pool holds only the template.
            for (int j = 0; j < pooledObject[i].initialAmountToPool - 1; j++)
            {
                CreateItemIntoPool(pooledObject[i].name);
            }
        }
    }

    /// <summary>
    /// Clones the template at index 0, not the prefab, then deactivates the clone and parents it
    /// under this object. An unknown key throws KeyNotFoundException from the dictionary indexer.
    /// The new object always ends up as the last element, and the callers below rely on that.
    /// </summary>
    public void CreateItemIntoPool(string key)
    {
        gameObjectPool[key].Add((GameObject)Instantiate(gameObjectPool[key][0], Vector3.zero, Quaternion.identity));
        gameObjectPool[key][gameObjectPool[key].Count - 1].SetActive(false);
        gameObjectPool[key][gameObjectPool[key].Count - 1].transform.parent = gameObject.transform;
    }

    /// <summary>
    /// Grows a pool by amount clones; an amount of zero or less adds nothing.
    /// </summary>
    public void CreateMultipleItemIntoPool(string key, int amount)
    {
        for (int i = 0; i < amount; i++ )
        {
            CreateItemIntoPool(key);
        }
    }

    /// <summary>
    /// Takes the first inactive object from index 1 up, sets its pose and activates it. If all of
    /// them are active, it clones a new one at the end and uses that.
    /// </summary>
    public void UseItem(string key, Vector3 position, Quaternion rotation)
    {
        for(int i = 1; i < gameObjectPool[key].Count; i++)
        {
            if(!gameObjectPool[key][i].activeSelf)
            {
                gameObjectPool[key][i].transform.position = position;
                gameObjectPool[key][i].transform.rotation = rotation;

                gameObjectPool[key][i].SetActive(true);

                return;
            }
        }

        CreateItemIntoPool(key);
        gameObjectPool[key][gameObjectPool[key].Count-1].transform.position = position;
        gameObjectPool[key][gameObjectPool[key].Count-1].transform.rotation = rotation;

        gameObjectPool[key][gameObjectPool[key].Count-1].SetActive(true);
    }

    /// <summary>
    /// Uses the same search as the Quaternion overload, but a reused object gets its eulerAngles
    /// set absolutely.
    /// </summary>
    public void UseItem(string key, Vector3 position, Vector3 eulerAngle)
    {
        for(int i = 1; i < gameObjectPool[key].Count; i++)
        {
            if(!gameObjectPool[key][i].activeSelf)
            {
                gameObjectPool[key][i].transform.position = position;
                gameObjectPool[key][i].transform.eulerAngles = eulerAngle;

                gameObjectPool[key][i].SetActive(true);

                return;
            }
        }

        CreateItemIntoPool(key);
        gameObjectPool[key][gameObjectPool[key].Count - 1].transform.position = position;
        // The clone was instantiated with identity rotation, so Rotate in its own space gives the
        // same orientation that setting eulerAngles gives a reused object.
        gameObjectPool[key][gameObjectPool[key].Count - 1].transform.Rotate(eulerAngle);

        gameObjectPool[key][gameObjectPool[key].Count - 1].SetActive(true);
    }

    /// <summary>
    /// Writes into indexToUse the slot a caller should fill, but does not activate it. The loop
    /// does not stop at a match, so the last inactive index wins: with slots 2 and 5 inactive it
    /// picks 5. When no object from index 1 up is inactive, it clones one and returns the old
    /// count, which is the new object's index: with 4 objects all busy it returns 4.
    /// </summary>
    public void GetIndexToUse(string key, ref int indexToUse)
    {
        int objectCount = gameObjectPool[key].Count;
        bool isContinueSearch = true;

        for(int i = 1; i < objectCount; i++)
        {
            if(!gameObjectPool[key][i].activeSelf)
            {
                indexToUse = i;
                isContinueSearch = false;
            } 
        }

        if(isContinueSearch)
        {
            CreateItemIntoPool(key);
            indexToUse = objectCount;
        }
    }

    /// <summary>
    /// Picks a slot, then positions and turns it. Its ProjectileBullet and layer are set while the
    /// object is still inactive, and it is activated last.
    /// </summary>
    public void UseProjectile(string key, Vector3 position, Vector3 eulerAngle, Elements element, float lifeTime, int damage, float velocity, int layer)
    {
        int indexToUse = 0;

        GetIndexToUse(key, ref indexToUse);

        gameObjectPool[key][indexToUse].transform.position = position;
        gameObjectPool[key][indexToUse].transform.Rotate(eulerAngle);
        // GetComponent returns null if the pooled prefab has no ProjectileBullet, and the next
        // line then throws NullReferenceException.
        ProjectileBullet projectileBullet = gameObjectPool[key][indexToUse].GetComponent<ProjectileBullet>();
        projectileBullet.SetProperties(element, lifeTime, damage, velocity);
        projectileBullet.gameObject.layer = layer;

        gameObjectPool[key][indexToUse].SetActive(true);
    }

    /// <summary>
    /// Follows the same steps as UseProjectile but configures a LaserBullet, which takes no
    /// velocity.
    /// </summary>
    public void UseLaser(string key, Vector3 position, Vector3 eulerAngle, Elements element,
                         float lifeTime, int damage, int layer)
    {
        int indexToUse = 0;
        GetIndexToUse(key, ref indexToUse);
        gameObjectPool[key][indexToUse].transform.position = position;
        gameObjectPool[key][indexToUse].transform.Rotate(eulerAngle);
        LaserBullet bullet = gameObjectPool[key][indexToUse].GetComponent<LaserBullet>();
        bullet.SetProperties(element, lifeTime, damage);
        bullet.gameObject.layer = layer;

        gameObjectPool[key][indexToUse].SetActive(true);
    }

    /// <summary>
    /// Returns a slot without placing or activating it; until the caller activates it, the next
    /// GetIndexToUse on this key can hand back the same object.
    /// </summary>
    public GameObject GetLaserAsActiveSkill(string key)
    {
        int indexToUse = 0;
        GetIndexToUse(key, ref indexToUse);
        return gameObjectPool[key][indexToUse].gameObject;
    }

    /// <summary>
    /// Sets the object's tag instead of its layer; Unity throws if tag is not defined in the
    /// project's tag list.
    /// </summary>
    public void UseExplosive(string key, Vector3 position, Elements element, float lifeTime, int damage, string tag)
    {
        int indexToUse = 0;
        GetIndexToUse(key, ref indexToUse);
        gameObjectPool[key][indexToUse].transform.position = position;
        ExplosiveBullet bullet = gameObjectPool[key][indexToUse].GetComponent<ExplosiveBullet>();
        bullet.SetProperties(element, lifeTime, damage);
        bullet.gameObject.tag = tag;

        gameObjectPool[key][indexToUse].SetActive(true);
    }

    /// <summary>
    /// Sets element, lifetime, damage and speed before the target and bend factor, then the layer,
    /// and activates the object last.
    /// </summary>
    public void UseLockOn(string key, Vector3 position, Vector3 targetPosition, Elements element, float lifeTime, int damage, float velocity, float bendFactor, int layer)
    {
        int indexToUse = 0;

        GetIndexToUse(key, ref indexToUse);

        gameObjectPool[key][indexToUse].transform.position = position;
        LockOnBullet lockOnBullet = gameObjectPool[key][indexToUse].GetComponent<LockOnBullet>();
        lockOnBullet.SetProperties(element, lifeTime, damage, velocity);
        lockOnBullet.SetTarget(targetPosition, bendFactor);
        lockOnBullet.gameObject.layer = layer;

        gameObjectPool[key][indexToUse].SetActive(true);
    }

    public void UseStrike(string key, Transform target, Elements element, int damage, float lifetime)
    {
        int indexToUse = 0;
        GetIndexToUse(key, ref indexToUse);
        // Starts at the target's position moved one unit along negative z.
        gameObjectPool[key][indexToUse].transform.position = target.position + new Vector3(0f, 0f, -1f);
        StrikeBullet bullet = gameObjectPool[key][indexToUse].GetComponent<StrikeBullet>();
        bullet.SetProperties(element, lifetime, damage);
        bullet.SetTarget(target);

        gameObjectPool[key][indexToUse].SetActive(true);
    }

    /// <summary>
    /// Always draws from the WallDamageBullet pool, passes damage 0, and returns the already
    /// activated component.
    /// </summary>
    public WallDamageBullet UseWallDamage(Vector3 position, Elements element, float lifetime)
    {
        int indexToUse = 0;
        string key = "WallDamageBullet";
        GetIndexToUse(key, ref indexToUse);
        gameObjectPool[key][indexToUse].transform.position = position;
        WallDamageBullet bullet = gameObjectPool[key][indexToUse].GetComponent<WallDamageBullet>();
        bullet.SetProperties(element, lifetime, 0);

        gameObjectPool[key][indexToUse].SetActive(true);

        return bullet;
    }

    /// <summary>
    /// Takes a slot from the EnemyPawn pool and lets the pawn read its settings from data before it
    /// is activated.
    /// </summary>
    public void UseEnemyPawn(Boomlagoon.JSON.JSONObject data, Vector3 position)
    {
        int index = 0;

        GetIndexToUse("EnemyPawn", ref index);

        gameObjectPool["EnemyPawn"][index].transform.position = position;
        gameObjectPool["EnemyPawn"][index].GetComponent<EnemyPawn>().SetPawnProperties(data);
        gameObjectPool["EnemyPawn"][index].SetActive(true);
    }

    /// <summary>
    /// Returns the component of a free slot without placing or activating it; the caller must
    /// activate it, or the same slot may be handed out again.
    /// </summary>
    public EnemyWeaknessPawn UseEnemyWeakness()
    {
        int index = 0;
        GetIndexToUse("EnemyWeaknessPawn", ref index);
        return gameObjectPool["EnemyWeaknessPawn"][index].GetComponent<EnemyWeaknessPawn>();
    }

    /// <summary>
    /// Follows the same return-without-activating pattern as UseEnemyWeakness, for the
    /// NeutralShieldPawn pool.
    /// </summary>
    public NeutralShieldPawn UseNeutralShieldPawn()
    {
        int index = 0;
        GetIndexToUse("NeutralShieldPawn", ref index);
        return gameObjectPool["NeutralShieldPawn"][index].GetComponent<NeutralShieldPawn>();
    }

    /// <summary>
    /// Follows the same pattern for the WallDamageShieldPawn pool.
    /// </summary>
    public WallDamageShieldPawn UseWallDamageShieldPawn()
    {
        int index = 0;
        GetIndexToUse("WallDamageShieldPawn", ref index);
        return gameObjectPool["WallDamageShieldPawn"][index].GetComponent<WallDamageShieldPawn>();
    }

    /// <summary>
    /// Follows the same pattern, with the pool chosen by key.
    /// </summary>
    public RewardDrop UseRewardObject(string key)
    {
        int index = 0;
        GetIndexToUse(key, ref index);

        return gameObjectPool[key][index].GetComponent<RewardDrop>();
    }

    /// <summary>
    /// Calls UpdateAndShow before moving the object and never calls SetActive itself, so whether
    /// the object becomes active is left to UpdateAndShow.
    /// </summary>
    public void UseMonsterDropObject(Vector3 pos, RewardType rewardType, int id)
    {
        int index = 0;

        string key = "Item_dropFromMonster";
        GetIndexToUse(key, ref index);

        gameObjectPool[key][index].GetComponent<MonsterDropItem>().UpdateAndShow(rewardType, id);
        gameObjectPool[key][index].transform.position = pos;
    }

    /// <summary>
    /// Follows the same return-without-activating pattern for the AttackSource pool.
    /// </summary>
    public AutonomousAttack UseAttackSource()
    {
        int index = 0;
        GetIndexToUse("AttackSource", ref index);

        return gameObjectPool["AttackSource"][index].GetComponent<AutonomousAttack>();
    }

    public void UsePawnDeathEffect(Vector3 position)
    {
        int index = 0;
        string key = "MonsterDeath";
        GetIndexToUse(key, ref index);

        // Places the effect one unit toward negative z from the pawn's position.
        gameObjectPool[key][index].transform.position = new Vector3(position.x, position.y, position.z - 1f);
        gameObjectPool[key][index].SetActive(true);
    }

    /// <summary>
    /// Places and activates an effect from a fixed key; most of the methods below follow this same
    /// pattern with other keys.
    /// </summary>
    public void UseWallCollisionEffect(Vector3 position)
    {
        int index = 0;
        string key = "Hit_Wall";
        GetIndexToUse(key, ref index);

        gameObjectPool[key][index].transform.position = position;
        gameObjectPool[key][index].SetActive(true);
    }

    public void UseSkillHitEffect(Vector3 position)
    {
        int index = 0;
        string key = "Hit_SkillHit";
        GetIndexToUse(key, ref index);

        gameObjectPool[key][index].transform.position = position;
        gameObjectPool[key][index].SetActive(true);
    }

    /// <summary>
    /// Picks one of three pools by size: 1 or less uses GravityField(S), up to 1.5 uses
    /// GravityField(M), and anything larger uses GravityField(L). A size of 1.2 gives
    /// GravityField(M). The size only chooses the pool and is not applied to the object.
    /// </summary>
    public SlowFieldParticleHelper UseGravityFieldEffect(Vector3 position, float size)
    {
        int index = 0;
        string key = "GravityField";

        if(size <= 1f)
        {
            key += "(S)";
        }
        else if(size <= 1.5f)
        {
            key += "(M)";
        }
        else
        {
            key += "(L)";
        }
        GetIndexToUse(key, ref index);

        gameObjectPool[key][index].transform.position = position;
        gameObjectPool[key][index].SetActive(true);

        return gameObjectPool[key][index].GetComponent<SlowFieldParticleHelper>();
    }

    public void UseWeaknessHitEffect(Vector3 position)
    {
        int index = 0;
        string key = "Hit_Weakness";
        GetIndexToUse(key, ref index);

        gameObjectPool[key][index].transform.position = position + new Vector3(0f, 0f, -1f);
        gameObjectPool[key][index].SetActive(true);
    }

    public void UseChainBlowEffect(Vector3 position)
    {
        int index = 0;
        string key = "Hit_Bounce";
        GetIndexToUse(key, ref index);

        gameObjectPool[key][index].transform.position = position;
        gameObjectPool[key][index].SetActive(true);
    }

    public void UseItemBuff(Vector3 position)
    {
        int index = 0;
        string key = "Item_Buff_Unit";
        GetIndexToUse(key, ref index);

        gameObjectPool[key][index].transform.position = position;
        // Keeps the object's current y and z rotation but forces x to 270 degrees.
        Vector3 eulerAngles = gameObjectPool[key][index].transform.eulerAngles;
        eulerAngles.x = 270f;
        gameObjectPool[key][index].transform.eulerAngles = eulerAngles;

        gameObjectPool[key][index].SetActive(true);
    }

    //FOR SPIRIT SEAL ACTIVE SKILL
    public void UseSpiritSealActiveSkill(Vector3 position)
    {
        int index = 0;
        string key = "SpiritSeal";

        GetIndexToUse(key, ref index);

        gameObjectPool[key][index].transform.position = position;

        gameObjectPool[key][index].SetActive(true);
    }

    public void UseWallFlameHitEffect(Elements element, Vector3 position)
    {
        int index = 0;

        // The key depends on the element, so a pool must exist for each name that
        // GetNameOfWallFlameHitEffect can produce.
        string key = GetNameOfWallFlameHitEffect(element);

        GetIndexToUse(key, ref index);

        gameObjectPool[key][index].transform.position = position;

        gameObjectPool[key][index].SetActive(true);
    }

    /// <summary>
    /// Builds the pool name from the enum member name, so Fire gives OffensiveWallHit(Fire).
    /// Neutral maps to that same Fire name.
    /// </summary>
    private string GetNameOfWallFlameHitEffect(Elements element)
    {
        string nameOfOffensiveWallHit = "OffensiveWallHit({0})";

        //Do not handle neutral monster
        if (element == Elements.Neutral)
        {
            return string.Format(nameOfOffensiveWallHit, Elements.Fire.ToString());
        }

        return string.Format(nameOfOffensiveWallHit, element.ToString());
    }

    public void UseNormalShieldBreakEffect(Vector3 position)
    {
        int index = 0;
        // Follows the same place-and-activate pattern as the wall and hit effects above.
        string key = "Effect_ShieldBreakBlue";

        GetIndexToUse(key, ref index);

        gameObjectPool[key][index].transform.position = position;

        gameObjectPool[key][index].SetActive(true);
    }

    public void UseOffensiveShieldBreakEffect(Vector3 position)
    {
        int index = 0;
        string key = "Effect_ShieldBreakRed";

        GetIndexToUse(key, ref index);

        gameObjectPool[key][index].transform.position = position;

        gameObjectPool[key][index].SetActive(true);
    }

    public void UseCurrentSelectionEffect(Vector3 position)
    {
        int index = 0;
        string key = "CurArrow";

        GetIndexToUse(key, ref index);

        gameObjectPool[key][index].transform.position = position;

        gameObjectPool[key][index].SetActive(true);

    }

}
