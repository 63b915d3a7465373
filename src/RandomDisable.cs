/*
 * On Awake, keeps the object active with probability chance and deactivates it otherwise.
 */
using UnityEngine;

public class RandomDisable : MonoBehaviour
{

    [Range(0,1)]
    public float chance = 0.5f;

    void Awake()
    {
        float rand = Random.value;
        if (rand > chance)
        {
            gameObject.SetActive(false);
        }
    }



}
