/*
 * Tests area ambience and the portal in a booted world. Entering an ambient area switches the
 * music and colour grading, and the gramophone plays its own tune while the hero is near it. A
 * portal moves the hero into a camera room until the shotgun is picked up.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class WorldAreasTests
{
    [Fact]
    public void EachAreaBringsItsMusicAndColourAndTheGramophoneItsOwnTune()
    {
        var hero = World();
        var music = Inactive("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<AudioLowPassFilter>();
        // debugTimes is turned off by field name before the object is activated.
        Set(music.AddComponent<MusicDirector>(), "debugTimes", false);
        music.AddComponent<AmbientManager>();
        music.SetActive(true);
        var forest = Area<AmbientArea>("Forest");
        forest.music = new AudioClip { name = "ForestTheme" };
        forest.lutInfo = new LutInfo { LutTexture = new Texture2D(256, 16) };
        var cave = Area<AmbientArea>("Cave");
        cave.music = new AudioClip { name = "CaveTheme" };
        var gramophone = Area<Gramophone>("Gramophone");
        gramophone.animator = gramophone.gameObject.AddComponent<Animator>();
        gramophone.particles = gramophone.gameObject.AddComponent<ParticleSystem>();
        Set(gramophone, "music", new AudioClip { name = "Waltz" });
        Engine.Step();

        Touch(forest, hero);
        Wait(1);
        Assert.Equal("ForestTheme", MusicDirector.CurrentClipName);
        Assert.Same(forest.lutInfo.LutTexture, Camera.main.GetComponent<AmplifyColorEffect>().LutTexture);
        Touch(cave, hero);
        Wait(1);
        Assert.Equal("CaveTheme", MusicDirector.CurrentClipName);
        Assert.Same(cave, AmbientManager.instance.CurrentArea);
        // The cave has no LUT, so the camera's LUT is cleared rather than kept from the forest.
        Assert.Null(Camera.main.GetComponent<AmplifyColorEffect>().LutTexture);

        Touch(gramophone, hero);
        Wait(1);
        Assert.Equal("Waltz", MusicDirector.CurrentClipName);
        Assert.Equal(1, gramophone.animator.speed);
        Leave(gramophone, hero);
        Wait(1);
        // After leaving the gramophone, the director's clip name is empty rather than the cave's
        // theme.
        Assert.Equal("", MusicDirector.CurrentClipName);
    }

    [Fact]
    public void ThePortalTakesTheHeroToItsRoomUntilTheShotgunIsPicked()
    {
        var hero = World();
        var rooms = Object.FindObjectOfType<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DRooms>();
        // Adds a Cave room so that the portal's centerOnRoom names a known room.
        rooms.Rooms.Add(new Com.LuisPedroFonseca.ProCamera2D.Room { ID = "Cave" });
        var entered = new System.Collections.Generic.List<string>();
        // Collects each room-enter event name, to check that the portal entered Cave exactly once.
        Events.Suscribe<E_CameraOnRoomEnter>(null, e => entered.Add(e.name));
        var portalObject = Inactive("Portal");
        var portal = portalObject.AddComponent<Portal>();
        portal.destination = Child<Transform>(portalObject.transform, "Destination");
        portal.destination.position = new Vector3(20, 5, 0);
        portal.centerOnRoom = "Cave";
        portalObject.SetActive(true);
        Engine.Step();

        // OnTriggerStay2D is sent by hand to place the hero in the portal's range before the
        // action.
        portal.SendMessage("OnTriggerStay2D", hero.GetComponent<Collider2D>());
        Action();
        Wait(2);
        Assert.Equal(new Vector3(20, 5, 0), hero.transform.position);
        Assert.Equal(new[] { "Cave" }, entered);
        Assert.Equal(HeroInputState.Enabled, hero.InputState);
        // After the trip the hero's input and automatic room activation are both back on.
        Assert.True(rooms.AutomaticRoomActivation);

        Leave(portal, hero);
        // Once the shotgun skill is active, the portal offers no interaction and the hero has no
        // interactable.
        hero.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(ItemTypes.Shotgun));
        Engine.Step();
        portal.SendMessage("OnTriggerStay2D", hero.GetComponent<Collider2D>());
        Assert.False(portal.IsInteractionAvailable);
        Assert.Null(hero.Interactable);
    }
}
