/*
 * Drives a pickup item that is spawned into play and falls. On spawn, DropSetting picks a random
 * upward launch and speed, and a coroutine spins the item. Each frame, Update bends the motion
 * downward and clamps x inside the screen. When the item falls below the player guideline or
 * touches a "GuideLine" collider, ItemFuncApply grants its effect through the game's singletons
 * and the item is despawned.
 */
using UnityEngine;
using System.Collections;

public class DRATETEC_GameItem : MonoBehaviour
{
    public enum ItemType
    {
        Heal,
        CoolTime,
        Attack,
        Coin,
        TreasureNormal,
        TreasureRare,
    }
    public enum RotationOption
    {
        Normal,
        Accel,
        ReverseAccel,
        None,
    }
    public enum RotationXYZ
    {
        X,
        Y,
        Z,
        None,
    }

    public RotationXYZ rotationXYZ = RotationXYZ.None;
    public RotationOption rotationOption = RotationOption.None;
    public float rotationSpeed = 1;
    /// <summary>
    /// Ceiling for rotationSpeed; it is reset to 30 on every spawn.
    /// </summary>
    float rotationSpeedMax = 1;

    public ItemType itemType;
    /// <summary>
    /// Meaning depends on itemType: Heal uses it as a percent of max HP, CoolTime as a count of
    /// skill-turn increases, Coin as a coin amount, and Attack as bonus stacks. Treasures ignore it
    /// and add one.
    /// </summary>
    public int itemValue; 
    float moveSpeed = 250f;
    public bool bRandomDirection = true;
    private float moveValue =0;
    private Vector3 targetDirection;
    private float directionSpeed = 1;

    /// <summary>
    /// Re-rolls the drop motion and restarts the spin on every spawn; OnDespawned stops the
    /// coroutines, so a reused instance never runs two spins.
    /// </summary>
    void OnSpawned()
    {
        DropSetting();
        rotationSpeedMax = 30;
        StartCoroutine(Rotation());
    }

    void OnDespawned()
    {
        StopAllCoroutines();
    }

    public void OnTriggerEnter(Collider _coll)
    {
        // Touching a GuideLine-tagged collider has the same result as falling below the guideline
        // in Update.
        if (_coll.gameObject.tag == "GuideLine")
        {
            ItemFuncApply();
            DestroyObject();
        }
    }

    void ItemFuncApply()
    {
        if (itemType == ItemType.Heal)
        {
            Transform _trans = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Ingame/hp_recovery_icon");
            _trans.transform.position = transform.position;

            BattleDataController battle = Singleton<BattleDataController>.Instance;
            // Healing is a truncated percentage of max HP: MaxHP 1500 with itemValue 10 heals
            // (int)(1500 * 0.1) = 150.
            Singleton<PlayerController>.Instance.Heal((int)(battle.MaxHP * (itemValue * 0.01f)));

            Singleton<SoundManager>.Instance.PlayEffect("Ingame/get_buff", false, 1f);
        }
        	
        else if (itemType == ItemType.CoolTime)
        {
            Transform _trans = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Ingame/cooltime_reduce_icon");
            _trans.transform.position = transform.position;

            for(int i=0; i < itemValue; ++i)
                Singleton<BattleDataController>.Instance.IncreaseSkillTurn();
            Singleton<SoundManager>.Instance.PlayEffect("Ingame/get_buff", false, 1f);
        }

        else if (itemType == ItemType.Coin)
        {
            Singleton<BattleDataController>.Instance.AddCoin(itemValue);
            Singleton<GameManager>.Instance.UpdateCoin();
            Singleton<SoundManager>.Instance.PlayEffect("Ingame/get_gold", false, 1f);
        }

        else if (itemType == ItemType.TreasureNormal || itemType == ItemType.TreasureRare)
        {
            //itemValue <- 1 or 10
            Singleton<BattleDataController>.Instance.AddTreasure(1);
            Singleton<GameManager>.Instance.UpdateTreasure();
            Singleton<SoundManager>.Instance.PlayEffect("Ingame/get_gold", false, 1f);
        }

        else if (itemType == ItemType.Attack)
        {
            Transform _trans = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Ingame/attack_up_icon");
            _trans.transform.position = transform.position;
            Singleton<PlayerController>.Instance.AddAttackBonusStack(itemValue);
            Singleton<SoundManager>.Instance.PlayEffect("Ingame/get_buff", false, 1f);
        }

        else
        {
            Singleton<SoundManager>.Instance.PlayEffect("Ingame/get_buff", false, 1f);
        }
    }
    
    void DestroyObject()
    {
        Singleton<IngameResourceManager>.Instance.Despawn(transform);
    }
    Vector3 vec;
    /// <summary>
    /// Each frame the step is taken from the speed before that frame's change. Accel then
    /// multiplies the speed by 31/30 and ReverseAccel by 29/30, with a cap at rotationSpeedMax.
    /// Example: speed 1 with Accel reaches the 30 cap after about 104 frames, while ReverseAccel
    /// drops it to 0.967 and then to 0. With axis None, vec keeps its last value, which starts at
    /// zero.
    /// </summary>
    IEnumerator Rotation()
    {
        while (true)
        {
            switch (rotationXYZ)
            {
                case RotationXYZ.X:
                    vec = new Vector3(rotationSpeed, 0, 0);
                    break;
                case RotationXYZ.Y:
                    vec = new Vector3(0, rotationSpeed, 0);
                    break;
                case RotationXYZ.Z:
                    vec = new Vector3(0, 0, rotationSpeed);
                    break;
            }
            //rotationOption
            switch (rotationOption)
            {
                case RotationOption.Normal:
                    rotationSpeed = rotationSpeed;
                    break;
                case RotationOption.Accel:
                    rotationSpeed = rotationSpeed / 30 + rotationSpeed;
                    break;
                case RotationOption.ReverseAccel:
                    rotationSpeed = rotationSpeed - rotationSpeed / 30;
                    break;
            }

            // Once the speed is 0 it stays 0 under every option, because each option scales the
            // current value.
            if (rotationSpeed < 1)
                rotationSpeed = 0;
            else if (rotationSpeed > rotationSpeedMax)
                rotationSpeed = rotationSpeedMax;
            transform.eulerAngles += vec;
            yield return null;
        }
    }

    void Update()
    {

        // The downward pull grows by directionSpeed per second, so the item arcs up and then
        // falls. Example: a launch y of 0.93 with directionSpeed 1.5 turns downward after about
        // 0.62 seconds.
        targetDirection += Vector3.down * directionSpeed * Time.deltaTime;

        transform.position += targetDirection * Time.deltaTime * moveSpeed;

        float _guideLineY = Singleton<GameManager>.Instance.playerGuidlineTrasform.position.y;

        // Update checks this every frame, so the item is collected even without a trigger contact.
        if (transform.position.y < _guideLineY)
        {
            ItemFuncApply();

            DestroyObject();
        }

        //NGUIarea øÓ ·£dom°Ē◊îŸĢ ŸŹÔ¨ÁÂ ºųÕęǻȨÖ∞ŪŽŽÁŸĢ ©•√ˇ°« ģūŽ…≠“°ħŸġŽ ∆ßÕó√Õ°ÿ√ašŲŸĢ ˝¯∆ńÕęŪŽŽÁŸ∆ §ē«—ŸĢ ˝É«‡
        float _pivotRate = 0;
        // Non-coin items are kept 120 units farther in from each screen edge than coins.
        if (itemType != ItemType.Coin)
            _pivotRate = 120;

        if (transform.position.x > Singleton<GameManager>.Instance.maxScreenX - _pivotRate)
            transform.position = new Vector3(Singleton<GameManager>.Instance.maxScreenX - _pivotRate, transform.position.y, transform.position.z); 

        if(transform.position.x < Singleton<GameManager>.Instance.minScreenX + _pivotRate)
            transform.position = new Vector3(Singleton<GameManager>.Instance.minScreenX + _pivotRate, transform.position.y, transform.position.z); 
        
    }

    public void DropSetting()
    {
        directionSpeed = Random.Range(1f, 2f);

        if (bRandomDirection)
        {
            // x is in -1 to 1 and y in 2.5 to 5, so the launch always points upward. Normalizing
            // leaves moveSpeed (500 to 600) alone to set the speed. When bRandomDirection is
            // false, targetDirection keeps its current value.
            targetDirection = new Vector3(Random.Range(-1f, 1f), Random.Range(2.5f, 5f), 0);      
            targetDirection.Normalize();
        }
        moveSpeed = Random.Range(500f, 600f);
    }

}
