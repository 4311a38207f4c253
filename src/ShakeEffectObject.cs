/*
 * Shakes the game root once, either when spawned from a pool or when placed normally. OnSpawned
 * sets bSpawned, so Start does not shake again, and that pooled copy is despawned after time
 * seconds. A normally created copy shakes in Start and destroys itself after time.
 */
using UnityEngine;

public class ShakeEffectObject : MonoBehaviour {

    public float startDelay;
    public float time = 1.0f;
    public float power = 1.0f;
    public float wavelength = 0.12f;

    bool bSpawned = false;

    void Start()
    {
        if (!bSpawned)
            InvokeStart();
    }

    void OnSpawned()
    {
        bSpawned = true;

        if (startDelay <= 0)
            InvokeStart();
        else
            Invoke("InvokeStart", startDelay);
    }

    #region Private
    void InvokeStart()
    {
        Singleton<GameManager>.Instance.root.ShakeRootByShakeEffectObject(power, time, wavelength);

        if(bSpawned)
            Singleton<IngameResourceManager>.Instance.DespawnByRealTime(transform, time);
        else
            Invoke("AutoDestory", time);
    }

    void AutoDestory()
    {
        if (!bSpawned)
            Destroy(gameObject);
    }
    #endregion


}
