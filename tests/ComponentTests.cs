/*
 * Checks single game UI components under the engine stub with xUnit. Every test first calls
 * Play.Boot or Play.Enter, then builds objects with the Make and Marker helpers or clicks through
 * the game with Play.Do. It advances simulated time with Play.Do("wait ..."), Engine.Frame or
 * Engine.Run, and asserts on components, shared game state in User and GM, or private fields read
 * by reflection.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 25: the UI components on their objects.
public class ComponentTests
{
    static T Make<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// The marker's localPosition holds one control point; z stays 0 through the Vector3
    /// constructor's default.
    /// </summary>
    static GameObject Marker(float x, float y)
    {
        GameObject go = new GameObject("Marker");
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    [Fact]
    public void AnAddCoinPopupRollsTheOldestRewardInThenCloses()
    {
        // Two rewards are queued, and the popup takes the first one (500) while 700 stays in the
        // list; once the popup closes, the second has been paid as well, 500 + 700 = 1200 in all.
        Play.Boot();
        ulong coin = User.coin;
        GM.lobby.addCoinList.Add(500);
        GM.lobby.addCoinList.Add(700);
        Play.Do("wait 0.45");

        Assert.Equal("+500", GameObject.Find("AddCoin(Clone)").GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal(coin + 500, User.coin);
        Assert.Equal(new ulong[] { 700 }, GM.lobby.addCoinList);
        Play.Do("wait 2");
        Assert.Null(GameObject.Find("AddCoin(Clone)"));
        Assert.Equal(coin + 1200, User.coin);
    }

    [Fact]
    public void ABezierCurveMovesItsObjectAlongThePathThenHidesIt()
    {
        Play.Boot();
        BezierCurveCreate curve = null;
        Engine.Build(() =>
        {
            curve = Make<BezierCurveCreate>("Coin");
            curve.mStartPos = Marker(0, 0);
            curve.mC1 = Marker(0, 10);
            curve.mC2 = Marker(10, 10);
            curve.mEndPos = Marker(10, 0);
            curve.fPlayTime = 0.5f;
        });
        // One short wait comes before the point list is checked; coordinates are rounded to three
        // places so float error in the sampled points does not break the comparison.
        Play.Do("wait 0.1");
        Assert.Equal(60, curve.CurveList.Count);
        Vector3[] ends = { curve.CurveList[0], curve.CurveList[29], curve.CurveList[59] };
        Assert.Equal(new[] { 0.0, 0, 10, 0, 10, 0 }, ends.SelectMany(p => new[] { System.Math.Round(p.x, 3), System.Math.Round(p.y, 3) }));

        // SetPoint starts the move. Midway, the object sits on the last point it reached (index
        // mIndex - 1); after a further second the move is over and the object is hidden.
        curve.SetPoint();
        Play.Do("wait 0.5");
        Assert.True(curve.mMove);
        Assert.Equal(curve.CurveList[curve.mIndex - 1].x, curve.transform.localPosition.x);
        Play.Do("wait 1");
        Assert.False(curve.mMove || curve.gameObject.activeSelf);
    }

    [Fact]
    public void TheVipImageFollowsTheVipLevel()
    {
        Play.Boot();
        User.vipLevel = 3;
        Image image = null;
        Engine.Build(() =>
        {
            image = Make<Image>("Vip");
            image.gameObject.AddComponent<ChangeVipImage>().sprite = Enumerable.Range(1, 5).Select(i => Sprite.Create(new Texture2D(1, 1) { name = "Vip" + i }, new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
        });
        Assert.Equal("Vip3", image.sprite.name);
    }

    [Fact]
    public void ALongPressFiresOnlyWhenHeldPastItsTimeFromAFreshPress()
    {
        Play.Enter("Triple7");
        // A press released after only 0.5 s hides the auto-touch object and starts no auto spin,
        // even once more time passes.
        Play.Do("click LongPressEventTrigger.OnPointerDown");
        Play.Do("wait 0.5");
        Play.Do("click LongPressEventTrigger.OnPointerUp");
        Assert.False(GM._stageUi.autoTouch.activeSelf);
        Play.Do("wait 1");
        Assert.False(GM.slot.isAutoSpin);

        // The auto-touch object is shown again because the release hid it. Holding for 1.5 s still
        // leaves auto spin off this time, and leaving the button hides the object.
        GM._stageUi.autoTouch.SetActive(true);
        Play.Do("click LongPressEventTrigger.OnPointerDown");
        Play.Do("wait 1.5");
        Assert.False(GM.slot.isAutoSpin);
        Play.Do("click LongPressEventTrigger.OnPointerExit");
        Assert.False(GM._stageUi.autoTouch.activeSelf);
    }

    [Fact]
    public void ALongTouchIsDetectedWhenStationaryPastOneSecond()
    {
        Play.Boot();
        LongPressTouch touch = Make<LongPressTouch>("SpinTouch");
        FieldInfo detected = typeof(LongPressTouch).GetField("longPressDetected", BindingFlags.NonPublic | BindingFlags.Instance);
        touch.SpinTouch();
        Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
        // One frame with a Began touch starts the press, then 1.1 s of Stationary frames passes
        // the one-second mark.
        Engine.Frame();
        Input.touches = new[] { new Touch { phase = TouchPhase.Stationary } };
        Engine.Run(1.1f);
        Assert.True((bool)detected.GetValue(touch));

        touch.SpinTouch();
        Input.touches = new[] { new Touch { phase = TouchPhase.Ended } };
        Engine.Frame();
        // Input.touches is a static field that EndFrame does not clear, so the touch is removed by
        // hand to keep later frames free of it.
        Input.touches = new Touch[0];
        Assert.False((bool)detected.GetValue(touch));
    }

    [Fact]
    public void AWinEffectClosesItselfWhenItsParticleDies()
    {
        Stage stage = Play.Enter("Thor");
        // With megaWinEnabler set, the effect inside the particle object is on right after the
        // spin. After 5 s the win is still running; 1.5 s later both objects are off, the flags
        // are cleared and the slot has moved on to playingwins.
        stage.megaWinEnabler = true;
        Play.Spin();
        Assert.True(GM._stageUi.megaWinParticle.GetComponent<Paticle_Destroy>().effect.activeSelf);
        Play.Do("wait 5");
        Assert.True(GM.slot.isMegaWin);
        Play.Do("wait 1.5");

        Assert.False(GM._stageUi.megaWinParticle.activeSelf || GM._stageUi.megaWinParticle.GetComponent<Paticle_Destroy>().effect.activeSelf);
        Assert.False(GM.slot.isMegaWin || stage.isEffectPlay);
        Assert.Equal(SlotState.playingwins, GM.slot.state);
    }

    [Fact]
    public void ScaleAnimationPulsesUntilEndedAndAStaggeredStartCanBeCancelled()
    {
        Play.Boot();
        ScaleAni ani = Make<ScaleAni>("Icon");
        ani.StartScaleAni(0);
        // min starts at 1 and max at 0 so the first frame's scale replaces both; over 100 frames
        // the scale must swing between about 0.8 and 1.
        float min = 1, max = 0;
        for (int i = 0; i < 100; i++)
        {
            Engine.Frame();
            min = System.Math.Min(min, ani.transform.localScale.x);
            max = System.Math.Max(max, ani.transform.localScale.x);
        }
        Assert.InRange(min, 0.78f, 0.8f);
        Assert.InRange(max, 1f, 1.02f);
        ani.EndScaleAni();
        Play.Do("wait 0.2");
        Assert.Equal(1f, ani.transform.localScale.x);

        ani.StartScaleAni(3);
        ani.EndScaleAni();
        Play.Do("wait 0.3");
        Assert.Equal(1f, ani.transform.localScale.x);
    }

    [Fact]
    public void AScrollRowShowsItsNameAndLoadsItsPictureWhenThereIsOne()
    {
        Play.Boot();
        string file = Path.Combine(Application.persistentDataPath, "friend.png");
        // 24 bytes is the shortest input the stub's LoadImage accepts, so this header alone yields
        // a texture size with no pixel data.
        File.WriteAllBytes(file, new byte[] { 137, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 3, 0, 0, 0, 2 });
        ScrollItem[] rows = new ScrollItem[2];
        Engine.Build(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                rows[i] = Make<ScrollItem>((i + 1).ToString());
                rows[i].indexText = Make<Text>("Name");
                rows[i].pic = Make<Image>("Pic");
                rows[i].fName.AddRange(new[] { "Ann", "Bo" });
                // Each row gets both names and both picture URLs. The first URL names a file that
                // does not exist, so the first row is expected to end with no sprite and the
                // second to load the written file.
                rows[i].fPic.AddRange(new[] { "file:///no/such/picture.png", "file://" + Path.GetFullPath(file) });
            }
        });
        // WWW downloads run as tasks outside the frame loop, so frames are stepped with 1 ms
        // sleeps, at most 5000 times, until the second row's sprite appears.
        for (int n = 0; n < 5000 && rows[1].pic.sprite == null; n++)
        {
            Engine.Frame();
            Thread.Sleep(1);
        }

        Assert.Equal(new[] { "Ann", "Bo" }, rows.Select(r => r.indexText.text));
        Assert.Equal(3, rows[1].pic.sprite.texture.width);
        Assert.Null(rows[0].pic.sprite);

        // Turning the row off and on again is expected to load a new sprite; the loop waits for
        // the change, and afterwards the old sprite and its texture must both read as null.
        Sprite first = rows[1].pic.sprite;
        rows[1].gameObject.SetActive(false);
        rows[1].gameObject.SetActive(true);
        for (int n = 0; n < 5000 && rows[1].pic.sprite == first; n++)
        {
            Engine.Frame();
            Thread.Sleep(1);
        }
        Assert.True(first == null && first.texture == null);
    }
}
