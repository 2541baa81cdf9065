/*
 * Plays level 13's seatbelt game through MiniGameWorld. Belts are buckled by screen drags from
 * start to end, and belts that come open in the countdown are dragged shut again. The win screen,
 * the loss screen and pause are then checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Job 20: the seatbelts of liftoff (level 13), with its end screen and pause.
public class LiftoffTests : MiniGameWorld
{
	static Seatbelt[] Belts()
	{
		return Find<Seatbelts>().seatbelts;
	}

	// Drags a belt from its start to where its end would be, shifted sideways by off (local units).
	static void Buckle(Seatbelt belt, float off = 0)
	{
		// The offset is perpendicular to the belt in its local plane; 0.15 is enough to miss.
		Vector3 side = Vector3.Cross(belt.end - belt.start, Vector3.forward).normalized * off;
		Drag(OnScreen(belt.transform.TransformPoint(belt.start)), OnScreen(belt.transform.TransformPoint(belt.end + side)));
	}

	static int Bursts()
	{
		return Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name == "BeltBurst(Clone)");
	}

	// Buckles the four belts in turn, each showing once the one before is done.
	void BuckleAll()
	{
		Play(13);
		foreach (Seatbelt belt in Belts())
		{
			Assert.True(belt.arrows[0].enabled);
			Buckle(belt);
			Assert.True(belt.Snapped);
			// Each arrow must be on when its belt's turn comes; the 0.6 s wait brings the next
			// belt.
			Wait(0.6f);
		}
		Assert.True(Find<Seatbelts>().lights.All(l => l.enabled));
	}

	[Fact]
	public void AllBeltsBuckledThroughTheCountdownPlaysTheOutroAndShowsTheEndScreen()
	{
		BuckleAll();
		Assert.False(Showing("-"));
		// Nine times: wait up to ten seconds for an open belt, see a burst and rebuckle it. Then
		// the outro must play within 35 s.
		for (int fails = 0; fails < 9; fails++)
		{
			Seatbelt open = null;
			for (int i = 0; i < 40 && open == null; i++)
			{
				Wait(0.25f);
				open = Belts().FirstOrDefault(b => !b.Snapped);
			}
			Assert.NotNull(open);
			Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "BeltBurst(Clone)" || p.name == "HandleBurst(Clone)");
			Buckle(open);
			Assert.True(open.Snapped);
		}
		Assert.True(Find<Shake>().amplitudeY > 0);
		for (int i = 0; i < 35 && Handheld.Movies.Count == 0; i++)
			Wait(1);
		Assert.Equal(new[] { "Outro.mp4" }, Handheld.Movies);
		Wait(4);
		Assert.True(Showing("RESET GAME") && Showing("KEEP PLAYING"));
		TapOn("RESET GAME");
		Wait(1);
		Assert.True(Showing("ARE YOU SURE YOU WANT TO COMPLETELY RESET THE GAME?"));
		TapOn("CANCEL");
		Wait(1);
		TapOn("KEEP PLAYING");
		Wait(0.5f);
		Assert.Equal(0, Application.loadedLevel);
		NoErrors();
	}

	[Fact]
	public void AStrayDragSnapsTheBeltAndABeltLeftOpenLoses()
	{
		Play(13);
		Seatbelt first = Belts()[0];
		Buckle(first, 0.15f);
		Assert.False(first.Snapped);
		Assert.Equal(1, Bursts());
		Assert.False(Belts()[1].arrows[0].enabled);

		BuckleAll();
		// Forty seconds with open belts left alone ends in the loss screen, not the outro.
		Wait(40);
		Assert.Empty(Handheld.Movies);
		Assert.True(Showing("UNLUCKY") && Showing("Wuh-oh! A babybot wasn't buckled in for lift-off.") && Showing("try again and keep them all strapped in"));
		NoErrors();
	}

	[Fact]
	public void PauseHoldsTheBeltsAndTheShakes()
	{
		BuckleAll();
		Wait(3.5f);
		Seatbelt open = Belts().First(b => !b.Snapped);
		TapOn("Pause");
		Wait(1);
		Assert.False(Find<Shake>().enabled);
		Buckle(open);
		Assert.False(open.Snapped);
		TapOn("RESUME");
		Wait(1);
		Assert.True(Find<Shake>().enabled);
		Buckle(open);
		Assert.True(open.Snapped);
		NoErrors();
	}
}
