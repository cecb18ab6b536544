// Scene GameMode, its extras: the phone's clock, the GPS menu's signal needle and clue speaker,
// and a tip on the pause screen.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void ChaseExtras(GameController game)
	{
		GamePhone phone = game.phoneObject;
		Add<ClockLabel>(Label("Clock", phone.gameObject, "", -70f, 190f).gameObject);
		RandomDirectionRotation needle = Add<RandomDirectionRotation>(Sprite("SignalNeedle", phone.gpsMenu, 0f, -130f).gameObject);
		needle.randomizeDirection = RandomDirectionRotation.RandomDirection.Z;
		needle.gaugeSpeed = 20f;
		GameObject speaker = Scaled(Sprite("ClueSpeaker", phone.gpsMenu, 90f, 120f).gameObject, 40f, 40f);
		Add<BoxCollider>(speaker);
		Add<QNAAudioButton>(speaker).theSource = game.audio;

		RandomTips tips = Add<RandomTips>(game.pauseScreen);
		tips.tipLabel = Label("PauseTip", game.pauseScreen, "", 0f, -200f);
		tips.randomTips = new[] { "TIP: LIGHT THE MAP WELL.", "TIP: HOLD THE PHONE STILL OVER THE MAP.", "TIP: THE PHONE'S MAILS HOLD THE CLUES." };
	}
}
