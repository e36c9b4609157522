/*
 * Checks two small helpers without starting a game: GetOrAddComponent returns the component
 * already on an object or adds a new one, and a NonDrawingImage builds a mesh with no vertices.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartiPiccoleTest : Ambiente
{
    [Fact]
    public void GetOrAddComponentRestituisceQuelloCheCEOppureNeAggiungeUno()
    {
        GameObject go = new GameObject("oggetto");
        Text esistente = go.AddComponent<Text>();
        Assert.Same(esistente, go.transform.GetOrAddComponent<Text>());

        // Image was not on the object yet, so the call adds one, and GetComponent then finds that
        // same instance.
        Image aggiunta = go.transform.GetOrAddComponent<Image>();
        Assert.NotNull(aggiunta);
        Assert.Same(aggiunta, go.GetComponent<Image>());
    }

    [Fact]
    public void NonDrawingImageNonDisegna()
    {
        NonDrawingImage immagine = new GameObject("area").AddComponent<NonDrawingImage>();
        // A vertex count of zero means the image is never drawn, even though the component is
        // present.
        Assert.Equal(0, immagine.Mesh().currentVertCount);
    }
}
