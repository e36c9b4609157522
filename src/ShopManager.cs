/*
 * Builds and runs the in-game shop. Inizializza caches Controller and starts a coroutine that
 * creates one button per skin and per help item, one per frame, stacking them vertically in two
 * scroll containers; it then marks unlocked skins and equips the saved one. Tapping a button calls
 * CaricaItem, which either toggles equipment for an owned item or opens the detail screen wired to
 * CompraItem. CompraItem checks Controller's coins, records the purchase, updates the button and
 * charges the price. Inizializza must run before any other member, since each one uses the cached
 * controller or the button arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class ShopManager : Singleton<ShopManager> {

    /// <summary>
    /// Cached by Inizializza and null until then.
    /// </summary>
    private Controller controller;
    /// <summary>
    /// The item whose detail screen is open, set by CaricaItem and read by CompraItem for the
    /// price.
    /// </summary>
    private ClasseItemShop itemCurrent;
    [Header("Aiuti")]
    public ClasseItemShop[] itemAiuti;
    [Header("Skin")]
    public ClasseItemShop[] itemSkin;
    [Header("Reference Dettaglio Shop")]
    public TMP_Text scrittaTitolo;
    public TMP_Text scrittaDescrizione;
    public Image immagineDescrizione;
    public TMP_Text scrittaPrezzo;
    public Bottone bottoneCompra;
    public GameObject prefabBottoneElementoShop;
    public RectTransform scrollRectContainerSkin;
    public RectTransform scrollRectContainerAiuti;
    /// <summary>
    /// Vertical space between consecutive buttons, in the containers' local units.
    /// </summary>
    public float gapTraPulsantiElementoShop = 10f;
    public float paddingSopra = 5f;
    public UnityEvent callbackPochiSoldi;
    [Header("Suoni?")]
    public AudioClip suonoComprato;
    public AudioClip suonoPochiSoldi;
    /// <summary>
    /// Index i of each array matches index i of itemSkin or itemAiuti and the element's idItem.
    /// </summary>
    private ElementoShop[] elementiShopSkin;
    private ElementoShop[] elementiShopAiuti;

    protected ShopManager() {
    }

    /// <summary>
    /// Inizializza i parametri di questo script
    /// </summary>
	public void Inizializza(){
        controller = Singleton<Controller>.Instance;
        StartCoroutine(GeneraPulsantiShop());
    }

    /// <summary>
    /// Istanzia gli elementi dello shop
    /// </summary>
    /// <returns></returns>
    private IEnumerator GeneraPulsantiShop(){
        // The arrays are sized to the item lists, so index i links the button, the item data and
        // Controller's flags.
        elementiShopAiuti = new ElementoShop[itemAiuti.Length];
        elementiShopSkin = new ElementoShop[itemSkin.Length];
        // prendo l'altezza dell'elemento
        float altezzaElemento = prefabBottoneElementoShop.GetComponent<RectTransform>().sizeDelta.y;
        for(int i = 0; i < itemSkin.Length; i++) {
            GameObject elemento = Instantiate(prefabBottoneElementoShop, Vector3.zero, Quaternion.identity);
            elementiShopSkin[i] = elemento.GetComponent<ElementoShop>();
            RectTransform elementoRect = elemento.GetComponent<RectTransform>();
            elementoRect.SetParent(scrollRectContainerSkin);
            elementoRect.localScale = Vector3.one;
            elementoRect.anchoredPosition = prefabBottoneElementoShop.GetComponent<RectTransform>().anchoredPosition; // setto la posizione non a 0,0,0 ma alla posizione prefissata del pallino originale
            // The offset for index i is paddingSopra + i * (altezzaElemento + gap). For example,
            // with padding 5, height 100 and gap 10, the buttons sit 5, 115 and 225 units below
            // the prefab position.
            elementoRect.anchoredPosition -= (Vector2.up * paddingSopra + (Vector2.up * i * (altezzaElemento + gapTraPulsantiElementoShop * ((i == 0) ? 0 : 1))));
            elementiShopSkin[i].tipoItem = ElementoShop.TipoItem.ItemSkin;
            elementiShopSkin[i].idItem = i;
            // Yields one frame per button, so the shop fills over several frames and
            // InizializzaAcquisti runs only after all buttons exist.
            yield return 0;
        }
        // The container height is n heights plus n-1 gaps; 3 skins of height 100 with gap 10 give
        // 320, and paddingSopra is not added.
        scrollRectContainerSkin.sizeDelta = new Vector2(scrollRectContainerSkin.sizeDelta.x, altezzaElemento * itemSkin.Length + gapTraPulsantiElementoShop * (itemSkin.Length - 1));

        for (int i = 0; i < itemAiuti.Length; i++)
        {
            GameObject elemento = Instantiate(prefabBottoneElementoShop, Vector3.zero, Quaternion.identity);
            elementiShopAiuti[i] = elemento.GetComponent<ElementoShop>();
            RectTransform elementoRect = elemento.GetComponent<RectTransform>();
            elementoRect.SetParent(scrollRectContainerAiuti);
            elementoRect.localScale = Vector3.one;
            elementoRect.anchoredPosition = prefabBottoneElementoShop.GetComponent<RectTransform>().anchoredPosition; // setto la posizione non a 0,0,0 ma alla posizione prefissata del pallino originale
            elementoRect.anchoredPosition -= (Vector2.up * paddingSopra + (Vector2.up * i * (altezzaElemento + gapTraPulsantiElementoShop * ((i == 0) ? 0 : 1))));
            elementiShopAiuti[i].tipoItem = ElementoShop.TipoItem.ItemAiuto;
            elementiShopAiuti[i].idItem = i;
            yield return 0;
        }
        scrollRectContainerAiuti.sizeDelta = new Vector2(scrollRectContainerAiuti.sizeDelta.x, altezzaElemento * itemAiuti.Length + gapTraPulsantiElementoShop * (itemAiuti.Length - 1));

        // The template is deactivated only after cloning, so the copies were made from an active
        // object and stay active.
        prefabBottoneElementoShop.SetActive(false);
        InizializzaAcquisti();
    }

    /// <summary>
    /// Inizializza gli acquisti in base a quello che è stato sbloccato dal giocatore
    /// </summary>
    private void InizializzaAcquisti(){
        // inizializzo le skin
        for(int a = 0; a < itemSkin.Length; a++) {
            // se la skin a risulta sbloccata, aggiorno il suo UI, il resto viene gestito dal CaricaItem
            if (controller.skin[a]) {
                // Only the button's owned flag is set here; the equipped state comes from
                // skinEquipaggiata below.
                elementiShopSkin[a].comprato = true;
            }
        }
        // Shows the saved skin index as equipped, so it must be a valid index into itemSkin.
        elementiShopSkin[controller.skinEquipaggiata].Equipaggia(true);
    }

    /// <summary>
    /// Carica il dettaglio dell'item in vendita
    /// </summary>
    /// <param name="elementoShop"></param>
    public void CaricaItem(ElementoShop elementoShop){
        // An owned item skips the detail screen and goes straight to Equipaggia, which toggles a
        // help item or switches the skin.
        if (elementoShop.comprato){
            Equipaggia(elementoShop);
        }
        else{
            // The shop list is left first, and the detail screen is entered only after it has been
            // filled.
            controller.EsciActivity(controller.activity_Shop);
            if (elementoShop.tipoItem == ElementoShop.TipoItem.ItemAiuto){
                itemCurrent = itemAiuti[elementoShop.idItem];
            }
            else if (elementoShop.tipoItem == ElementoShop.TipoItem.ItemSkin){
                itemCurrent = itemSkin[elementoShop.idItem];
            }
            // Any language other than Italian falls back to the English texts.
            if (controller.lingua == SystemLanguage.Italian) { scrittaTitolo.text = itemCurrent.titoloITA; } else { scrittaTitolo.text = itemCurrent.titoloENG; }
            if (controller.lingua == SystemLanguage.Italian) { scrittaDescrizione.text = itemCurrent.descrizioneITA; } else { scrittaDescrizione.text = itemCurrent.descrizioneENG; }
            Sprite spriteShop;
            // A non-empty immaginePath loads the sprite from Resources under "Shop/"; otherwise
            // the inspector icona is used.
            if(!String.IsNullOrEmpty(itemCurrent.immaginePath)) {
                spriteShop = Resources.LoadAsync<Sprite>("Shop/" + itemCurrent.immaginePath).asset as Sprite;
            }
            else {
                spriteShop = itemCurrent.icona;
            }
            immagineDescrizione.sprite = spriteShop;
            scrittaPrezzo.text = itemCurrent.prezzo.ToString();
            // Listeners are cleared first, so the buy button calls CompraItem only for the item
            // now shown and not for earlier ones.
            bottoneCompra.callbackTap.RemoveAllListeners();
            bottoneCompra.callbackTap.AddListener(() => CompraItem(elementoShop));
            controller.EntraActivity(controller.activity_DettaglioShop);// entro nell'activity
        }
    }

    /// <summary>
    /// Comprare un item
    /// </summary>
    /// <param name="elementoShop">Elemento dello shop da comprare</param>
    public void CompraItem(ElementoShop elementoShop) {
        // Exact funds are enough: 100 coins buy an item priced 100 and leave 0.
        if(controller.soldi >= itemCurrent.prezzo){
            // The shop list is re-entered before the detail screen is left further down.
            controller.EntraActivity(controller.activity_Shop);
            Debug.Log("Comprato item "+ elementoShop.tipoItem + " " + elementoShop.idItem);
            if (elementoShop.tipoItem == ElementoShop.TipoItem.ItemAiuto){
                // A bought help item becomes owned and equipped at the same time.
                controller.aiuti[elementoShop.idItem] = true;
                controller.aiutiEquipaggiati[elementoShop.idItem] = true;
                elementoShop.comprato = true;
                elementoShop.Equipaggia(true);
                // se si è in un livello, setto il valore nello script di livello
                if (GameObject.FindGameObjectWithTag("ControllerLivello") && GameObject.FindGameObjectWithTag("ControllerLivello").GetComponent<ControllerLivelloManager>()) {
                    GameObject.FindGameObjectWithTag("ControllerLivello").GetComponent<ControllerLivelloManager>().SetAiuto(elementoShop.idItem);
                }
            }
            else if (elementoShop.tipoItem == ElementoShop.TipoItem.ItemSkin){
                controller.skin[elementoShop.idItem] = true;                
                // Other skins are unequipped first, so only the bought one shows as equipped.
                TogliTutteSkin();
                controller.EquipaggiaSkin(elementoShop.idItem);
                elementoShop.comprato = true;
                elementoShop.Equipaggia(true);
            }
            // The price comes from itemCurrent, the item shown on the detail screen, and is passed
            // as a negative amount.
            controller.AggiungiSoldi(-itemCurrent.prezzo);
            controller.EsciActivity(controller.activity_DettaglioShop);
			controller.activity_Shop.GetComponent<NascondiEarnCoin>().Check();
            if (suonoComprato) { Singleton<AudioManager>.Instance.Play(suonoComprato); }
            controller.TogliAds();            
        }else{
            if (suonoPochiSoldi) { Singleton<AudioManager>.Instance.Play(suonoPochiSoldi); }
            Debug.Log("Pochi soldi");
            // With too few coins the detail screen stays open, and callbackPochiSoldi handles the
            // response.
            callbackPochiSoldi.Invoke();
        }
    }

    public void Equipaggia(ElementoShop elementoShop){
        if (elementoShop.tipoItem == ElementoShop.TipoItem.ItemAiuto){
            // Help items toggle: an equipped one is unequipped and vice versa, and the button
            // follows Controller's flag.
            controller.aiutiEquipaggiati[elementoShop.idItem] = !controller.aiutiEquipaggiati[elementoShop.idItem];
            elementoShop.Equipaggia(controller.aiutiEquipaggiati[elementoShop.idItem]);
            // se si è in un livello, setto il valore nello script di livello
            if (GameObject.FindGameObjectWithTag("ControllerLivello") && GameObject.FindGameObjectWithTag("ControllerLivello").GetComponent<ControllerLivelloManager>()) {
                GameObject.FindGameObjectWithTag("ControllerLivello").GetComponent<ControllerLivelloManager>().SetAiuto(elementoShop.idItem);
            }
        }else if (elementoShop.tipoItem == ElementoShop.TipoItem.ItemSkin){
            // Tapping the skin that is already equipped does nothing, so a skin cannot be
            // unequipped this way.
            if (!elementoShop.equipaggiato){
                TogliTutteSkin();
                elementoShop.Equipaggia(true);
                controller.skinEquipaggiata = elementoShop.idItem;
            }
        }
    }

    /// <summary>
    /// De-equipaggia tutte le skin
    /// </summary>
    public void TogliTutteSkin() {
        for (int a = 0; a < elementiShopSkin.Length; a++)
        {
            elementiShopSkin[a].Equipaggia(false);
        }
    }

    /// <summary>
    /// Resets every help button to not owned and unequipped; Controller's aiuti flags are not
    /// touched here.
    /// </summary>
    public void TogliTuttiAiuti(){
        for (int a = 0; a < elementiShopAiuti.Length; a++)
        {
            elementiShopAiuti[a].comprato = false;
            elementiShopAiuti[a].Equipaggia(false);
        }
    }

}
