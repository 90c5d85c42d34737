/*
 * Borrows a card from CardManager once the start scene and parser have run, checks its texture and
 * size, flashes its back with CardColorAnimation, then returns it to the pool and borrows it again
 * to check that it comes back reset.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The cards that screens borrow from CardManager, and the flash of a card's back.
/// </summary>
public class CardTests : SceneTest
{
    [Fact]
    public void ABorrowedCardShowsItsDataFlashesItsBackAndComesBackReset()
    {
        StartScene.Create();
        Engine.Frames(2);
        MainParser.Parse();
        CardData data = CardsInterface.GetCardById(1);

        Card card = CardManager.Instance.PopCard();
        card.RequireFrontTexture = true;
        card.Initialize(data);
        card.SetCardSize(CardSize.Big);
        Assert.Equal(data.ImageId, card.TextureSprite.Texture.name);
        Assert.Equal(4f, card.GetComponent<Renderer>().bounds.size.y, 3);

        CardColorAnimation flash = card.gameObject.AddComponent<CardColorAnimation>();
        flash.StartAnim(Color.red);
        Engine.Frames(3);
        Assert.Equal(Color.red, ColorHelper.GetColor(card.BackObject));
        Assert.True(card.BackObject.GetComponent<Renderer>().material.GetFloat("_Percent") > 0);
        // Stopping the flash removes the component within one frame, as the next assertion
        // expects.
        flash.StopAnim(Color.blue);
        Engine.Frames(1);
        Assert.Null(card.GetComponent<CardColorAnimation>());

        CardManager.Instance.PushCard(card);
        Assert.False(card.gameObject.activeSelf);
        // The pool hands back the same instance, with a white back and a height of 2 instead of
        // the 4 that Big gave it.
        Assert.Same(card, CardManager.Instance.PopCard());
        Assert.Equal(Color.white, ColorHelper.GetColor(card.BackObject));
        Assert.Equal(2f, card.Height);
        Assert.Empty(Engine.Exceptions);
    }
}
