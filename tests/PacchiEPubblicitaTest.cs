/*
 * Covers in-app purchases and ads. The store declines every payment unless UnityPurchasing.Pays is
 * true. Advertisement.Shown counts the interstitials shown, and adMostrati on the ad manager
 * counts them per session. The interstitial tests set the start count, games played, ads already
 * shown and the no-ads flag to check each condition on its own.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class PacchiEPubblicitaTest : Partita
{
    IAPManager Iap => Object.FindObjectOfType<IAPManager>();

    [Fact]
    public void IPacchiMostranoMoneteEPrezzoEIlNegozioNonPaga()
    {
        ConNome();
        Cmd("click Monete", "wait 0.3");
        // Each pack shows its coin amount and a localized price.
        Assert.Contains("[Pacco0: Buy 100 0,99 €] | [Pacco1: Buy 500 3,99 €] | 3,99 €", Host.Schermo());
        Cmd("click Pacco1", "wait 0.3");
        Assert.Equal(0, C.soldi);
        // Product ids carry the game number as a prefix, here "14.".
        Assert.Contains("OnPurchaseFailed: FAIL. Product: '14.monete500', PurchaseFailureReason: PaymentDeclined", log.ToString());
    }

    [Fact]
    public void UnAcquistoPagatoDaLeMoneteEApreLoShop()
    {
        ConNome();
        Cmd("click Monete", "wait 0.3");
        // Pays is reset in finally so later tests see declined payments again.
        UnityPurchasing.Pays = true;
        try
        {
            Cmd("click Pacco1", "wait 0.5");
        }
        finally
        {
            UnityPurchasing.Pays = false;
        }
        Assert.Equal(500, C.soldi);
        Assert.False(C.activity_IAP.activeSelf);
        Assert.True(C.activity_Shop.activeSelf);
    }

    [Fact]
    public void UnProdottoSconosciutoNonDaMonete()
    {
        ConNome();
        Product pacco = Iap.GetStore().products.WithID("14.monete100");
        // With an empty product list the purchase is unrecognized. It still returns Complete, but
        // no coins are added.
        Iap.prodotti_monete = new ClasseItemIAP[0];
        Assert.Equal(PurchaseProcessingResult.Complete, Iap.ProcessPurchase(new PurchaseEventArgs(pacco)));
        Assert.Equal(0, C.soldi);
        Assert.Contains("Unrecognized product: '14.monete100'", log.ToString());
    }

    [Fact]
    public void IlNumeroDelGiocoPrecedeLId()
    {
        ClasseItemIAP pacco = new ClasseItemIAP { id = "monete" };
        // Each call puts the number and a dot in front of the id, so a second call gives
        // "3.2.monete".
        pacco.AggiungiNumeroGioco(2);
        Assert.Equal("2.monete", pacco.id);
        pacco.AggiungiNumeroGioco(3);
        Assert.Equal("3.2.monete", pacco.id);
    }

    [Fact]
    public void RipristinareGliAcquistiFunzionaSoloSuApple()
    {
        ConNome();
        Cmd("click Monete", "wait 0.3", "click Ripristina");
        // On Android, restoring is refused with a log line, and on iPhone it goes ahead.
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", log.ToString());
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            Cmd("click Ripristina");
        }
        finally
        {
            Application.platform = RuntimePlatform.Android;
        }
        Assert.Contains("RestorePurchases continuing: True", log.ToString());
    }

    [Fact]
    public void SenzaConnessioneLoShopNascondeIPacchi()
    {
        ConNome(online: false);
        Cmd("click Skin", "wait 0.3");
        // The third line of the screen text must not list the Monete button.
        Assert.DoesNotContain("[Monete", Host.Schermo().Split('\n')[2]);
        Assert.False(C.activity_Shop.GetComponent<Activity_Shop>().pulsanteIAP.activeSelf);
    }

    [Fact]
    public void DopoUnaVittoriaLInterstizialeSiMostraQuandoPermesso()
    {
        Gioca();
        // These values let one more finished game pass the ad rule, so a win shows exactly one
        // interstitial.
        C.accensioni = 3;
        C.partite = 3;
        int mostrati = Advertisement.Shown;
        VinciLivello();
        Assert.Equal(mostrati + 1, Advertisement.Shown);
        Assert.Equal(1, C.adManager.adMostrati);
    }

    [Fact]
    public void LInterstizialeRispettaAccensioniPartiteLimiteENoAds()
    {
        ConNome();
        AdManager ad = C.adManager;
        (int accensioni, int partite, int mostrati, bool noAds, bool atteso)[] casi =
        {
            (3, 4, 0, false, true), (2, 4, 0, false, false), (3, 5, 0, false, false), (3, 8, 5, false, false), (3, 8, 0, true, false),
        };
        // The cases are 3 starts and 4 games (shown), too few starts, 5 games, 5 ads already
        // shown, and no-ads (each not shown).
        foreach ((int accensioni, int partite, int mostrati, bool noAds, bool atteso) in casi)
        {
            (C.accensioni, C.partite, ad.adMostrati, C.noAds) = (accensioni, partite, mostrati, noAds);
            C.MostraAd();
            Assert.Equal(atteso ? mostrati + 1 : mostrati, ad.adMostrati);
        }
    }

    [Fact]
    public void IlVideoPremioDaMoneteFinoAlLimiteDellaSessione()
    {
        ConNome();
        AdManager ad = C.adManager;
        // Each rewarded video pays rewardedAdReward and hides its button until RewardedAdIsReady.
        // Once the session limit is reached, the button stays hidden.
        for (int i = 1; i <= ad.rewardedAdMassimiInUnaSessione; i++)
        {
            Assert.Contains("[VideoPremio", Host.Schermo());
            Cmd("click VideoPremio");
            Assert.Equal(i * C.rewardedAdReward, C.soldi);
            Assert.DoesNotContain("[VideoPremio", Host.Schermo());
            ad.RewardedAdIsReady();
        }
        Assert.DoesNotContain("[VideoPremio", Host.Schermo());
    }
}
