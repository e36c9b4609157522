/*
 * Menu flow tests start at the main menu through ConNome, click buttons and press keys by name
 * through Cmd, and check which activity objects on C are active. Escape closes activities one at a
 * time, and lastActivity names the one left on top. Leaving an activity plays an animation, and
 * input stays blocked until it ends. Other tests check what the options screen shows, the saved
 * music flag, the store and mail links that are logged, Italian texts under an it-IT UI culture,
 * the hidden quit button on iPhone, and the moving decorations with the preview of the equipped
 * skin.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class MenuTest : Partita
{
    [Fact]
    public void EscChiudeSoloLUltimaActivityAperta()
    {
        ConNome();
        Cmd("click Opzioni", "wait 0.3");
        GameObject opzioni = Object.FindObjectOfType<Activity_Opzioni>().gameObject;
        // Feedback opens on top of Options, and one Escape closes only Feedback.
        Cmd("click Feedback", "wait 0.3", "key Escape", "wait 0.5");
        Assert.False(C.activity_Feedback.activeSelf);
        Assert.True(opzioni.activeSelf);
        Assert.Same(opzioni, C.lastActivity);
        // A second Escape reaches the main menu but must not open the quit dialog in the same
        // press.
        Cmd("key Escape", "wait 0.5");
        Assert.False(opzioni.activeSelf);
        Assert.True(C.activity_MainMenu.activeSelf);
        Assert.False(C.activity_Quit.activeSelf);
    }

    [Fact]
    public void UscireAspettaLAnimazioneEBloccaLInput()
    {
        ConNome();
        Cmd("click Feedback", "wait 0.3");
        // The activity is still active while its exit animation plays, and canInput is false, so
        // the Escape is ignored. After 0.3 s the activity is hidden and input is back.
        C.EsciActivity(C.activity_Feedback);
        Assert.True(C.activity_Feedback.activeSelf);
        Assert.False(C.canInput);
        Cmd("key Escape");
        Assert.False(C.activity_Quit.activeSelf);
        Cmd("wait 0.3");
        Assert.False(C.activity_Feedback.activeSelf);
        Assert.True(C.canInput);
    }

    [Fact]
    public void EscNelMenuChiedeDiUscireESiEsce()
    {
        ConNome();
        Cmd("key Escape", "wait 0.3");
        Assert.True(C.activity_Quit.activeSelf);
        Cmd("click Si");
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void LeOpzioniMostranoSoloCioCheServeELaMusicaSiSalva()
    {
        ConNome();
        Cmd("click Opzioni", "wait 0.3");
        Activity_Opzioni opzioni = Object.FindObjectOfType<Activity_Opzioni>();
        // With no player id, the register/login group and the rate button are shown, the sign-up
        // button is hidden, and music starts on.
        Assert.True(opzioni.gruppoRegistraLogin.activeSelf && opzioni.valuta.activeSelf && opzioni.toggleMusica.isOn);
        Assert.False(opzioni.registrati.activeSelf);
        Cmd("click Musica");
        Assert.False(C.musica);
        // Turning music off is written to the save at once.
        Assert.Contains("<musica>0</musica>", C.Decode64(PlayerPrefs.GetString("saveFile").Split('*')[0]));

        // Nothing refreshes on its own, so AggiornaOpzioni is called after each change. An id
        // makes sign-up appear, and being both registered and rated hides both groups.
        C.idGiocatore = "5";
        opzioni.AggiornaOpzioni();
        Assert.True(opzioni.registrati.activeSelf);
        C.registrato = true;
        C.valutato = true;
        opzioni.AggiornaOpzioni();
        Assert.False(opzioni.gruppoRegistraLogin.activeSelf || opzioni.valuta.activeSelf);
    }

    [Fact]
    public void ValutaApreLoStoreESupportoScriveUnaMail()
    {
        ConNome();
        // Rating sets valutato and opens the store page, and Support opens a mail link. Both are
        // checked through the logged OpenURL lines.
        Cmd("click Opzioni", "wait 0.3", "click Valuta", "click Supporto");
        Assert.True(C.valutato);
        Assert.Contains("OpenURL: market://details?id=example.anelli", log.ToString());
        Assert.Contains("OpenURL: mailto:supporto@anelli.example?subject=Anelli%20Rotanti-Feedback&body=", log.ToString());
    }

    [Fact]
    public void TestiEPromptInItalianoConLaLinguaDelSistema()
    {
        CultureInfo prima = CultureInfo.CurrentUICulture;
        // The UI culture is restored in finally so that tests running afterwards do not get
        // Italian texts.
        CultureInfo.CurrentUICulture = new CultureInfo("it-IT");
        try
        {
            ConNome();
            Assert.Contains("[Gioca: Gioca]", Host.Schermo());
            Cmd("click Skin", "wait 0.3");
            Assert.Contains("[ElementoShop: Corona]", Host.Schermo());
            // EntraPrompt takes a text key and shows its localized message.
            C.EntraPrompt("ConnessioneAssente");
            Assert.Equal("Connessione assente, riprova più tardi", C.promptManager.scrittaPrompt.text);
        }
        finally
        {
            CultureInfo.CurrentUICulture = prima;
        }
    }

    [Fact]
    public void SuIPhoneIlPulsanteEsciSiNasconde()
    {
        // The platform is set back to Android in finally, because other tests expect Android
        // behaviour.
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            ConNome();
            Assert.DoesNotContain("[Esci", Host.Schermo());
        }
        finally
        {
            Application.platform = RuntimePlatform.Android;
        }
    }

    [Fact]
    public void LeDecorazioniSiMuovonoELaSkinEquipaggiataSiVede()
    {
        ConNome();
        Transform nuvola = GameObject.Find("Nuvola").transform, stella = GameObject.Find("Stella").transform;
        Transform insegna = GameObject.Find("Insegna").transform, anteprima = GameObject.Find("AnteprimaSkin").transform;
        // The shadow's offset from the skin preview is recorded so the test can check later that
        // the shadow moves with it.
        Vector3 ombra = GameObject.Find("Ombra").transform.position - anteprima.position;
        (Vector3, Vector3, float, Quaternion) prima = (nuvola.position, stella.localScale, insegna.localEulerAngles.z, anteprima.rotation);
        Cmd("wait 0.4");
        // After 0.4 s, the cloud, the star scale, the sign tilt and the preview rotation must all
        // have changed.
        Assert.NotEqual(prima, (nuvola.position, stella.localScale, insegna.localEulerAngles.z, anteprima.rotation));
        Assert.Equal(ombra, GameObject.Find("Ombra").transform.position - anteprima.position);
        // Skin 0 shows child 0 and mesh "MeshSkin0".
        Assert.True(anteprima.GetChild(0).gameObject.activeSelf && !anteprima.GetChild(1).gameObject.activeSelf);
        Assert.Equal("MeshSkin0", anteprima.GetComponent<MeshFilter>().mesh.name);

        // Unlocking and equipping skin 1, saving and restarting must show child 1 and mesh
        // "MeshSkin1", so the equipped skin is read back from the save.
        C.skin[1] = true;
        C.skinEquipaggiata = 1;
        C.Salva();
        Riavvia();
        anteprima = GameObject.Find("AnteprimaSkin").transform;
        Assert.True(anteprima.GetChild(1).gameObject.activeSelf && !anteprima.GetChild(0).gameObject.activeSelf);
        Assert.Equal("MeshSkin1", anteprima.GetComponent<MeshFilter>().mesh.name);
    }
}
