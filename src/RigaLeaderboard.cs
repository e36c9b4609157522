/*
 * One pooled leaderboard row, filled from an InternetManager entry or blanked. Cambia shows entry
 * pos only when pos lies within the player count and the entry's posizione is not negative.
 * Otherwise Resetta shows the index with "__" and a score of 0. The background takes the manager's
 * player colour on the player's row and returns to the prefab colour when a recycled row moves off
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RigaLeaderboard : MonoBehaviour
{
    public int posizione;

    public Image sfondo;
    public Text scrittaPosizione;
    public Text scrittaNome;
    public Text scrittaPunteggio;
    public Image immagineAvatar;

    [HideInInspector]
    public InternetManager internetManager;

    public LeaderboardManager leaderboardManager;

    // Start is called before the first frame update
    void Start()
    {
        internetManager = Singleton<InternetManager>.Instance;
    }

    public void Cambia(int pos)
    {
        if (pos >= 0 && pos < internetManager.numeroGiocatoriLeaderboard && internetManager.leaderboardCompleta[pos].posizione >= 0)
        {
            SetContenuto(internetManager.leaderboardCompleta[pos]);
        }
        else
        {
            Resetta(pos);
        }
    }

    public void SetPosizione(int pos)
    {
        posizione = pos;
        // Indices are zero-based, so index 0 is displayed as 1.
        scrittaPosizione.text = (posizione + 1).ToString();
    }

    public void SetContenuto(ClasseRigaLeaderboard contenuto)
    {
        SetPosizione(contenuto.posizione);
        SetNome(contenuto.nome);
        SetPunteggio(contenuto.bestScore);
        SetImmagine(contenuto.avatar);


        // The player's rank is compared one lower, so a rank of 5 highlights the row whose
        // posizione is 4.
        if (posizione == (internetManager.posizioneGiocatore - 1))
        {
            sfondo.color = leaderboardManager.coloreNomeGiocatore;
        }
        else if (sfondo.color == leaderboardManager.coloreNomeGiocatore)
        {
            sfondo.color = leaderboardManager.coloreNomiAltriGiocatori;
        }

    }

    private void SetNome(string nome)
    {
        scrittaNome.text = nome;
    }

    private void SetPunteggio(int score)
    {
        scrittaPunteggio.text = score.ToString();
    }

    void SetImmagine(int avatar = 0)
    {
        // The index must lie within immaginiAvatar, which LeaderboardManager fills from the shop
        // skins.
        immagineAvatar.sprite = leaderboardManager.immaginiAvatar[avatar];
    }

    public void Resetta(int pos)
    {
        SetPosizione(pos);
        SetNome("__");
        SetPunteggio(0);
        if (sfondo.color == leaderboardManager.coloreNomeGiocatore)
        {
            sfondo.color = leaderboardManager.coloreNomiAltriGiocatori;
        }
    }
}
