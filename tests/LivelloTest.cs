/*
 * Plays levels through helpers inherited from Partita: Gioca starts a level, Cmd drives it with
 * text commands such as tap, wait, click and key, and the assertions read fields of G and C.
 * Before each tap, Punta aligns the rings so the jump meets either a gap or a solid side, which
 * makes passes and hits repeatable. The later tests shrink a scenario to one rule by setting
 * fields directly (combo, scale, position, input type) and then checking the state the game
 * reaches. They cover winning and moving on, collisions, combo growth and limits, layouts that
 * repeat per level, prefab choice by difficulty, input modes, pause and the shadow score check.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LivelloTest : Partita
{
    /// <summary>Stops the spin and turns the rings so the next one's gap faces the player.</summary>
    void Punta(bool sulVarco = true)
    {
        // Zeroing the spin keeps the alignment set on the next line from drifting during the waits
        // that follow a tap.
        G.scriptRotazione[0].rotazione.z = 0;
        // The container gets the inverse of the rotation of ring passiFatti, so that ring ends up
        // at zero rotation relative to the view. When sulVarco is false, an extra 180° about z
        // puts the opposite side of the ring in the path instead of the gap.
        G.containerOstacoli.localRotation = Quaternion.Inverse(G.ostacoli[G.passiFatti].transform.localRotation) * Quaternion.Euler(0, 0, sulVarco ? 0 : 180);
    }

    [Fact]
    public void SiVolaTraGliAnelliFinoAllaVittoriaEAlLivelloDopo()
    {
        Gioca();
        Assert.True(G.inizializzato);
        Assert.False(C.activity_LoadingGame.activeSelf || C.activity_MainMenu.activeSelf);
        // The first level builds eight ring objects, although only some of them are scaled into
        // view (see the scale test).
        Assert.Equal(8, G.ostacoli.Length);
        Assert.False(G.corona.activeSelf);
        // Each pass is one aligned tap: combo rises by exactly one and shows on screen as "combo
        // N". The 1.5 s wait lets the jump end before the next ring is aligned.
        for (int i = 0; i < G.numeroOstacoli; i++)
        {
            Punta();
            Cmd("tap");
            Assert.Equal(i + 1, G.combo);
            Assert.Contains($"combo {i + 1}", Host.Schermo());
            Cmd("wait 1.5");
        }
        Assert.True(G.vinto);
        Cmd("wait 1.5");
        // After every ring has been passed, the end-of-level state must be level 2, one game
        // played and 8 coins, and the end menu must show the same 8.
        Assert.Equal((2, 1, 8), (C.livello, C.partite, C.soldi));
        Assert.True(C.activity_MenuFineLivello.activeSelf);
        Assert.Equal("8", Trova<UnityEngine.UI.Text>("MenuFineLivello/Soldi").text);
        // The save string is split at '*' and only its first part is base64-decoded before the
        // level tag is searched for.
        Assert.Contains("<livello>2</livello>", C.Decode64(PlayerPrefs.GetString("saveFile").Split('*')[0]));

        Cmd("click Prossimo", "wait 3");
        Assert.Equal(2, G.livello);
        // A single object tagged Gioco after "Prossimo" shows that the old level scene was removed
        // and not stacked under the new one.
        Assert.Equal(1, GameObject.FindGameObjectsWithTag("Gioco").Length);
    }

    [Fact]
    public void UnColpoDaRaggioODaPallaRiportaAllInizio()
    {
        Gioca();
        GameObject corpo = G.playerTrans.gameObject;
        // With the body collider off, only the raycast points can detect the ring, and that path
        // must not log "Colpito".
        corpo.GetComponent<BoxCollider>().enabled = false;
        Punta(false);
        Cmd("tap", "wait 1.45");
        Assert.True(G.colpito);
        // A hit resets both combo and steps to zero, and 1.5 s later the player is back at z 0.
        Assert.Equal((0, 0), (G.combo, G.passiFatti));
        Cmd("wait 1.5");
        Assert.Equal(0, G.playerTrans.position.z, 3);
        Assert.DoesNotContain("Colpito", log.ToString());

        corpo.GetComponent<BoxCollider>().enabled = true;
        // With no raycast points, the re-enabled collider is the only way to detect the hit, and
        // this time the log holds "Colpito".
        G.puntiRaycast = new Transform[0];
        Punta(false);
        Cmd("tap", "wait 1.45");
        Assert.True(G.colpito);
        Assert.Contains("Colpito", log.ToString());
    }

    [Fact]
    public void RicrescereFinoAllaScalaPienaChiudeLaComboComeUnColpo()
    {
        Gioca();
        Punta();
        Cmd("tap", "wait 1.5");
        Assert.Equal(1, G.combo);
        // A pass shrinks the player along z. Waiting 3 s lets it grow back to scale 1, and that
        // must end the combo and return the player to z 0, just as a hit does.
        Assert.True(G.playerTrans.localScale.z < 1);
        Cmd("wait 3");
        Assert.Equal(0, G.combo);
        Assert.Equal(0, G.playerTrans.position.z, 3);
        Assert.Equal(1, G.playerTrans.localScale.z, 3);
    }

    [Fact]
    public void LoStessoLivelloHaLaStessaDisposizioneEGliStessiColori()
    {
        Gioca(12);
        // The snapshot joins ring names, their z angles, both material colours and the spin speed.
        // Deleting and recreating the scene for the same level must give the same string.
        string Disposizione() => string.Join(",", G.ostacoli.Select(o => o.name + o.transform.localEulerAngles.z.ToString("F0"))) + G.materialeSfondo.color + G.materialeOstacoli.color + G.scriptRotazione[0].rotazione.z;
        string prima = Disposizione();
        C.EliminaScenaGioco();
        C.CreaScenaGioco();
        Cmd("wait 3");
        Assert.Equal(prima, Disposizione());
    }

    [Theory]
    [InlineData(1, 0, 4)]
    [InlineData(15, 0, 7)]
    [InlineData(50, 4, 8)]
    public void IPrefabDegliAnelliDipendonoDallaDifficolta(int livello, int minimo, int limite)
    {
        Gioca(livello);
        // Clones are named "AnelloN(Clone)", so stripping both parts leaves N. For level 15, N
        // must lie between 0 and 6.
        Assert.All(G.ostacoli, o => Assert.InRange(int.Parse(o.name.Replace("Anello", "").Replace("(Clone)", "")), minimo, limite - 1));
    }

    [Fact]
    public void SiVedonoCinqueAnelliADimensioniDecrescenti()
    {
        Gioca();
        // Rounding to three decimals lets float noise pass the exact array comparison.
        float[] Scale() => G.ostacoli.Select(o => (float)System.Math.Round(o.transform.localScale.x, 3)).ToArray();
        // Only five rings have a non-zero scale. One invincible step shifts the pattern one index
        // right: the passed ring stays at 1 and the next hidden ring grows to 0.12.
        Assert.Equal(new[] { 1, 1, 0.65f, 0.325f, 0.12f, 0, 0, 0 }, Scale());
        G.SetAiutoInvincibile(true);
        Cmd("tap", "wait 2");
        Assert.Equal(new[] { 1, 1, 1, 0.65f, 0.325f, 0.12f, 0, 0 }, Scale());
    }

    [Fact]
    public void LaComboHaScalaMinimaEPitchMassimo()
    {
        Gioca();
        G.SetAiutoInvincibile(true);
        // Starting from combo 24 at scale 0.25, one more pass must clamp the scale at 0.2 and the
        // combo sound pitch at 3.
        G.combo = 24;
        G.playerTrans.localScale = Vector3.one * 0.25f;
        Cmd("tap");
        Assert.Equal(0.2f, G.playerTrans.localScale.z, 3);
        Assert.Equal(3, G.audioCombo.pitch);
    }

    [Fact]
    public void UnTapDuranteIlSaltoSiAccodaUnaVoltaSola()
    {
        Gioca();
        G.SetAiutoInvincibile(true);
        // A tap 0.1 s into a jump is queued and a second one in the same jump is dropped. After
        // the waits, passiFatti is therefore 2, not 3, and the queue flag is cleared.
        Cmd("tap", "wait 0.1", "tap", "tap");
        Assert.True(G.tapQueue);
        Assert.Equal(1, G.passiFatti);
        Cmd("wait 4");
        Assert.Equal(2, G.passiFatti);
        Assert.False(G.tapQueue);
    }

    [Fact]
    public void SiVinceSoloOltreLaSoglia()
    {
        Gioca();
        // Win threshold: rings times step, minus half a step, plus 3. With 8 rings and a step of 2
        // this gives 16 - 1 + 3 = 18. Placing myTrans 0.1 on either side checks the boundary
        // without playing.
        float soglia = G.numeroOstacoli * G.movimentoInAvanti - G.movimentoInAvanti / 2f + 3;
        G.myTrans.position = new Vector3(0, 0, soglia - 0.1f);
        Cmd("wait 0.1");
        Assert.False(G.vinto);
        G.myTrans.position = new Vector3(0, 0, soglia + 0.1f);
        Cmd("wait 0.1");
        Assert.True(G.vinto);
    }

    [Fact]
    public void LaCoronaSiVedeConLaSkin1()
    {
        Gioca(skin: 1);
        // Skin 1 turns the crown on, while the default skin leaves it off, as the first test
        // asserts.
        Assert.True(G.corona.activeSelf);
    }

    [Fact]
    public void GliAltriInputGuidanoLaRotazione()
    {
        Gioca();
        G.tipoInput = GameController.TipoInput.Accelerometro;
        // With the accelerometer, the spin follows tilt times velocitaRotazione: a tilt of 1
        // passes 90% of it within 1 s, and a tilt of -0.5 passes -45% within 2 s.
        Cmd("tilt 1", "wait 1");
        Assert.True(G.scriptRotazione[0].rotazione.z > 0.9f * G.velocitaRotazione);
        Cmd("tilt -0.5", "wait 2");
        Assert.True(G.scriptRotazione[0].rotazione.z < -0.45f * G.velocitaRotazione);

        G.tipoInput = GameController.TipoInput.Slide;
        // In Slide mode a touch alone gives no spin, and a 20 px drag to the right makes the spin
        // negative.
        Cmd("touch 360 640");
        Assert.Equal(0, G.scriptRotazione[0].rotazione.z);
        Cmd("move 380 640", "release");
        Assert.True(G.scriptRotazione[0].rotazione.z < 0);

        G.tipoInput = GameController.TipoInput.Rotate;
        // In Rotate mode a downward drag at x 560 makes the spin positive.
        Cmd("touch 560 640", "move 560 840", "release");
        Assert.True(G.scriptRotazione[0].rotazione.z > 0);
    }

    [Fact]
    public void LaPausaFermaIlLivelloEIgnoraITap()
    {
        Gioca();
        G.SetAiutoInvincibile(true);
        // Escape during a jump opens the pause menu and sets timeScale to 0, so the jump is frozen
        // mid-air.
        Cmd("tap", "wait 0.1", "key Escape", "wait 0.3");
        Assert.True(C.activity_Pausa.activeSelf && G.controllerLivelloManager.pausa && G.pausa);
        Assert.Equal(0, Time.timeScale);
        var prima = (G.passiFatti, G.playerTrans.position.z, G.playerTrans.localScale.z, G.combo);
        // While paused, neither the tap nor 3 s of waiting may change steps, position, scale or
        // combo.
        Cmd("tap", "wait 3");
        Assert.Equal(prima, (G.passiFatti, G.playerTrans.position.z, G.playerTrans.localScale.z, G.combo));
        Assert.Equal(0, Time.timeScale);
        Cmd("click Riprendi", "wait 3");
        Assert.False(C.activity_Pausa.activeSelf || G.pausa);
        Assert.Equal(1, Time.timeScale);
        // Resuming restores timeScale 1, and once the frozen jump ends the combo is back at 0.
        Assert.Equal(0, G.combo);
    }

    [Fact]
    public void AiutoInPausaApreGliAiutiPocheMoneteApronoIPacchiSopraEUscireRiprende()
    {
        Gioca();
        // Aiuto during play pauses the level and opens the shop's help page instead of the pause
        // menu.
        Cmd("click Aiuto", "wait 0.3");
        Assert.True(C.activity_Shop.activeSelf && G.pausa);
        Assert.False(C.activity_Pausa.activeSelf);
        Assert.Contains("Invincible", Host.Schermo());
        // Buying with too few coins opens the coin packs over the shop, and the level stays
        // paused.
        Cmd("click ElementoShop#1", "wait 0.3", "click Compra", "wait 0.5");
        Assert.True(C.activity_IAP.activeSelf && C.activity_Shop.activeSelf && G.pausa);
        Cmd("click IAP/Chiudi", "wait 0.5");
        Assert.Contains("[Shop]", Host.Schermo());
        // Play resumes only when the shop itself is closed; closing the pack panel alone leaves
        // the shop showing.
        Cmd("click Shop/Chiudi", "wait 0.5");
        Assert.False(G.pausa || G.controllerLivelloManager.pausa);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LaPallaDiProvaPremutaSegueIlDito()
    {
        ConNome();
        Transform palla = GameObject.Find("PallaProva").transform;
        // A touch at y 384 grabs the test ball, and a 100 px drag moves it 100·10/1280 ≈ 0.78
        // units to the right of x 1000.
        Cmd("touch 360 384", "move 460 384");
        Assert.Equal(1000 + 100 * 10f / 1280, palla.position.x, 3);
        Cmd("release");
        Assert.Contains("Palla Toccata", log.ToString());
        // A drag that starts away from the ball leaves it where it was.
        Cmd("touch 100 1000", "move 200 1000", "release");
        Assert.Equal(1000 + 100 * 10f / 1280, palla.position.x, 3);
    }

    [Fact]
    public void IlPunteggioOmbraScopreLaManomissione()
    {
        Gioca();
        ControllerLivelloManager manager = G.controllerLivelloManager;
        // Legal increments keep the shadow copy in step, even after 1000 further additions.
        manager.AumentaPunteggio(10);
        manager.AumentaPunteggio(5);
        Assert.False(manager.PunteggioCraccato());
        for (int i = 0; i < 1000; i++)
        {
            manager.AumentaPunteggio(3);
        }
        Assert.False(manager.PunteggioCraccato());
        // Writing 999 into the private field through reflection bypasses AumentaPunteggio, so the
        // two copies disagree.
        typeof(ControllerLivelloManager).GetField("punteggio", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, 999);
        Assert.True(manager.PunteggioCraccato());
    }
}
