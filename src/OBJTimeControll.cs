/*
 * Each time this object is enabled, it turns two effect objects on after their own delays, and it
 * drops any pending switch-ons when it is disabled.
 */
using UnityEngine;

public class OBJTimeControll : MonoBehaviour {

    public GameObject Obj_particle;
    public GameObject result_parti;
    public float Obj_particle_OnTime;
    public float result_parti_OnTime;

    void InvokeGetObj() {
        Obj_particle.SetActive(true);
        Debug.Log("Eff_Light_ON!!!");
    }

    void InvokeGetObjResult() {
        result_parti.SetActive(true);
        Debug.Log("Eff_won_light!!!");
    }

    void OnEnable() {
        // Clearing first keeps timers from an earlier enable from firing again.
        CancelInvoke();
        // Delays are in seconds. The two timers are independent, so the result effect comes first
        // if its delay is smaller.
        Invoke("InvokeGetObj", Obj_particle_OnTime);
        Invoke("InvokeGetObjResult", result_parti_OnTime);
    }

    void OnDisable() {
        // Stops queued activations so neither effect turns on while this object is off.
        CancelInvoke();
    }
}
