using System;
using UnityEngine;
using UnityEngine.Events;

#region ITEM IAP
[System.Serializable]
public class ClasseItemIAP {
    public string id;
    public int monete;

    /// <summary>
    /// The number and a dot go in front of id, so "coins" with num 2 becomes "2.coins". Each call
    /// adds another prefix.
    /// </summary>
    public void AggiungiNumeroGioco(int num){
        string s = id;
        id = num.ToString() + "." + s;
    }
}
#endregion

#region ITEM SHOP
[System.Serializable]
public class ClasseItemShop {
    public string titoloITA;
    public string titoloENG;
    public string descrizioneITA;
    public string descrizioneENG;
    public string immaginePath;
    public Sprite icona;
    public int prezzo;
}

#endregion

#region ELEMENTO LEADERBOARD
[System.Serializable]
public class ClasseRigaLeaderboard {
    public int posizione;
    public string nome;
    public int bestScore;
    public int avatar;

    public ClasseRigaLeaderboard() {
        // A posizione of -1 marks a row that was not filled from server text.
        posizione = -1;
    }

	public ClasseRigaLeaderboard(string stringa) {
        // The text is parsed into a separate row, and then its fields are copied here.
        Popola(Parser.RigaLeaderboard(stringa));
    }

    void Popola(ClasseRigaLeaderboard riga) {
        posizione = riga.posizione;
        nome = riga.nome;
        bestScore = riga.bestScore;
        avatar = riga.avatar;
    }
}
#endregion

#region MESSAGGIO
[System.Serializable]
public class ClasseStringaMessaggio {
    public string idPrompt;
    public string messaggioITA;
    public string messaggioENG;
    public UnityEvent callback;
}
#endregion
#region PARSER

/// <summary>
/// Classe utilizzata per il parsing di stringhe
/// </summary>
public static class Parser {

    /// <summary>
    /// Parsing di una stringa di ClasseRigaLeaderboard
    /// </summary>
    /// <param name="stringa">Stringa da leggere (esempio di stringa leggibile "1_nome_1000_0")</param>
    /// <returns></returns>
    public static ClasseRigaLeaderboard RigaLeaderboard(string stringa) {
        // divide ogni campo separato dai _
        string[] campi = stringa.Split('_');
        // The row needs at least four fields separated by '_'. A '_' inside the name would shift
        // the later fields, which is why the name screen removes that character.
        string campo_posizione = campi[0];
        string campo_nome = campi[1];
        string campo_bestscore = campi[2];
        string campo_characterId = campi[3];
        // trim every field
        campo_posizione = campo_posizione.Trim('_');
        campo_nome = campo_nome.Trim('_');
        campo_bestscore = campo_bestscore.Trim('_');
        campo_characterId = campo_characterId.Trim('_');
        ClasseRigaLeaderboard riga = new ClasseRigaLeaderboard();
        // set every field
        riga.posizione = int.Parse(campo_posizione);
        riga.nome = campo_nome;
        int best;
        if (int.TryParse(campo_bestscore, out best)) {
            riga.bestScore = best;
        }
        else {
            riga.bestScore = 0;
        }
        riga.avatar = int.Parse(campo_characterId);
        return riga;
    }

    /// <summary>
    /// Parsing di una stringa di ClasseRigaLeaderboard[]
    /// </summary>
    /// <param name="stringa">Stringa da leggere (esempio di stringa leggibile "1_nome_1000_0" (finisce sempre con *)</param>
    /// <returns></returns>
    public static ClasseRigaLeaderboard[] GiocatoriScaricati(string stringa) {
        // divide ogni riga del leaderboard separata dai *
        string[] righeTesto = stringa.Split(new char[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
        // trim every riga
        for (int i = 0; i < righeTesto.Length; i++) {
            righeTesto[i] = righeTesto[i].Trim('*');
        }
        ClasseRigaLeaderboard[] righe = new ClasseRigaLeaderboard[righeTesto.Length];
        for (int i = 0; i < righe.Length; i++) {
            righe[i] = new ClasseRigaLeaderboard(righeTesto[i]);
        }
        return righe;
    }
}
#endregion

#region BEAT
[System.Serializable]
public class ClasseBeat {
    public bool[] beat1;
    public bool[] beat2;
}
#endregion
