/*
 * Runs the shop through the UI: buying a skin with enough or too few coins, equipping and
 * unequipping, the state after a restart, buying and toggling a help inside and outside a level,
 * and which sections and coin offers show. NelloShop gives a named player a coin amount and opens
 * one tab; the screen text from Host.Schermo lists each item, with a mark on the equipped one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTest : Partita
{
    void NelloShop(string tipo, int soldi)
    {
        ConNome();
        C.AggiungiSoldi(soldi);
        Cmd("click " + tipo, "wait 0.3");
    }

    [Fact]
    public void ComprareConAbbastanzaMoneteSbloccaEquipaggiaEToglieLeMonete()
    {
        NelloShop("Skin", 300);
        Assert.Contains("[ElementoShop: Classic equipped]", Host.Schermo());
        Cmd("click ElementoShop#2", "wait 0.3");
        // Crown is the second item and costs 100, so 300 coins become 200 after Compra.
        Assert.Equal(("Crown", "Play wearing the crown", "100"), (C.shopManager.scrittaTitolo.text, C.shopManager.scrittaDescrizione.text, C.shopManager.scrittaPrezzo.text));
        Assert.Equal("skin1", C.shopManager.immagineDescrizione.sprite.name);
        Cmd("click Compra", "wait 0.3");
        // A purchase also sets noAds and returns to the shop list with the detail closed.
        Assert.Equal((true, 1, 200, true), (C.skin[1], C.skinEquipaggiata, C.soldi, C.noAds));
        Assert.True(C.activity_Shop.activeSelf);
        Assert.False(C.activity_DettaglioShop.activeSelf);
        // Audio channel 0 must hold the shop's purchase sound.
        Assert.Same(C.shopManager.suonoComprato, Object.FindObjectOfType<AudioManager>().canali[0].clip);
        Assert.Contains("[ElementoShop: Classic] | [ElementoShop: Crown equipped]", Host.Schermo());

        // Clicking the owned Classic twice moves the equipped mark back to index 0.
        Cmd("click ElementoShop#1", "click ElementoShop#1");
        Assert.Equal(0, C.skinEquipaggiata);
        Assert.Contains("[ElementoShop: Classic equipped] | [ElementoShop: Crown]", Host.Schermo());
    }

    [Fact]
    public void PocheMoneteNonCambianoNullaEApronoIPacchi()
    {
        NelloShop("Skin", 150);
        Cmd("click ElementoShop#3", "wait 0.3");
        Assert.Equal("Shop/notte", C.shopManager.immagineDescrizione.sprite.name);
        // With 150 coins Night is not bought: skin, equipped index and coins stay as they were,
        // and the coin packs screen opens instead.
        Cmd("click Compra", "wait 0.5");
        Assert.Equal((false, 0, 150), (C.skin[2], C.skinEquipaggiata, C.soldi));
        Assert.True(C.activity_IAP.activeSelf);
        Assert.False(C.activity_DettaglioShop.activeSelf);
    }

    [Fact]
    public void DopoUnRiavvioConUnAiutoEquipaggiatoSoloLaSkinInUsoESegnataENotteApreIlDettaglio()
    {
        ConNome();
        // Owning and equipping help 0 before the restart checks that afterwards only the skin in
        // use carries the equipped mark, and that 2 coins still open Night's detail.
        C.aiuti[0] = C.aiutiEquipaggiati[0] = true;
        C.AggiungiSoldi(2);
        Riavvia();
        Cmd("click Skin", "wait 0.3");
        Assert.Contains("[ElementoShop: Classic equipped] | [ElementoShop: Crown] | [ElementoShop: Night]", Host.Schermo());
        Cmd("click ElementoShop#3", "wait 0.3");
        Assert.Equal((false, 0, 2), (C.skin[2], C.skinEquipaggiata, C.soldi));
        Assert.True(C.activity_DettaglioShop.activeSelf);
        Assert.Equal("Night", C.shopManager.scrittaTitolo.text);
    }

    [Fact]
    public void UnAiutoCompratoInUnLivelloAgisceSubitoSiAlternaESiTogliDopoLaVittoria()
    {
        Gioca();
        C.AggiungiSoldi(300);
        // The help costs 150 here: 300 coins leave 150.
        Cmd("click Aiuto", "wait 0.3", "click ElementoShop#1", "wait 0.3", "click Compra", "wait 0.3");
        Assert.True(C.aiuti[0] && C.aiutiEquipaggiati[0]);
        Assert.Equal(150, C.soldi);
        // While the help is equipped the obstacle container is hidden; each click on the item
        // flips both the flag and the container.
        Assert.False(G.containerOstacoli.gameObject.activeSelf);
        Cmd("click ElementoShop#1");
        Assert.False(C.aiutiEquipaggiati[0]);
        Assert.True(G.containerOstacoli.gameObject.activeSelf);
        Cmd("click ElementoShop#1");
        Assert.False(G.containerOstacoli.gameObject.activeSelf);

        Cmd("click Shop/Chiudi", "wait 0.5");
        VinciLivello();
        // Winning the level removes the help, owned and equipped, so the Aiuti list below shows no
        // equipped mark.
        Assert.False(C.aiuti[0] || C.aiutiEquipaggiati[0]);
        Cmd("click Home", "wait 0.5", "click Aiuti", "wait 0.3");
        Assert.Contains("[ElementoShop: Invincible] | [ElementoShop: Small]", Host.Schermo());
    }

    [Fact]
    public void UnAiutoCompratoEAlternatoFuoriDaUnLivelloToglieLeMoneteEChiudeLoShop()
    {
        NelloShop("Aiuti", 200);
        Cmd("click ElementoShop#1", "wait 0.3", "click Compra", "wait 0.3");
        // Same price outside a level: 200 coins leave 50.
        Assert.Equal((true, true, 50), (C.aiuti[0], C.aiutiEquipaggiati[0], C.soldi));
        Cmd("click ElementoShop#1");
        Assert.False(C.aiutiEquipaggiati[0]);
        Cmd("click Shop/Chiudi", "wait 0.5");
        Assert.False(C.activity_Shop.activeSelf);
    }

    [Fact]
    public void LoShopMostraLaSezioneGiustaEMoneteFinoAQuandoCeDaComprare()
    {
        NelloShop("Aiuti", 0);
        // Each ShopHider must show its object exactly when its compariSe names the open section.
        Assert.True(C.activity_Shop.GetComponents<ShopHider>().All(h => h.oggettoDaMostrare.activeSelf == (h.compariSe == "Aiuti")));
        Assert.Contains("[CompraMonete", Host.Schermo());
        Cmd("click Shop/Chiudi", "wait 0.5");
        // With all three skins owned, Check must remove the coin offer from the screen text.
        C.skin = new[] { true, true, true };
        Cmd("click Skin", "wait 0.3");
        Assert.True(C.activity_Shop.GetComponents<ShopHider>().All(h => h.oggettoDaMostrare.activeSelf == (h.compariSe == "Skin")));
        C.activity_Shop.GetComponent<NascondiEarnCoin>().Check();
        Assert.DoesNotContain("[CompraMonete", Host.Schermo());
    }
}
