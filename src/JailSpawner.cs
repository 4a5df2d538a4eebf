/*
 * Collects the HeroJail components among its children and activates one of them with a random new
 * skin. The chosen index is kept in the progression service, so the same jail is reused until an
 * opened jail resets it to -1.
 */
using Atto;
using RSG;
using System.Collections.Generic;
using UnityEngine;

public class JailSpawner : MonoBehaviour
{
    private List<HeroJail> heroJails;

    private int currentJailIndex = -1;

    private void Start()
    {
        heroJails = new List<HeroJail>();

        foreach(Transform child in transform.GetChildren())
        {
            HeroJail heroJailComponent = child.GetComponent<HeroJail>();
            if(heroJailComponent != null)
            {
                heroJails.Add(heroJailComponent);
            }
        }

        GetCurrentJailData();
    }

    private void GetCurrentJailData()
    {
        // The index is read before the skin request, so PutSkin, which runs when the promise
        // resolves, knows which jail to fill.
        currentJailIndex = GetIndex();

        Core.Get<IHeroSkinsService>().RandomNew.Then(PutSkin);
    }

    private void PutSkin(SkinDataInfo skin)
    {
        if (currentJailIndex != -1)
        {
            HeroJail jail = heroJails[currentJailIndex];
            jail.skin = skin;

            jail.gameObject.SetActive(true);
        }
    }

    private int GetIndex()
    {
        var progressionService = Core.Get<IProgressionService>();

        if (progressionService.CurrentJail < 0)
        {
            progressionService.CurrentJail = Random.Range(0, heroJails.Count);
        }

        return progressionService.CurrentJail;
    }
}
