using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	[Fact]
	public void RoundStartsSortedWithTutorialAndTimerWaiting()
	{
		Host host = Play.Start();
		Assert.Equal(62, BallsManager.ballsActive.Count);
		Assert.Equal(4, BallsManager.ballsBlack.Count);
		Assert.Equal(3, BallsManager.ballsSuperActive.Count);
		Assert.All(BallsManager.ballsBlack, b => Assert.Equal(Color.black, b.renderer.sharedMaterial.color));
		Assert.DoesNotContain(BallsManager.ballsActive, b => b.renderer.sharedMaterial.color == Color.black);
		Assert.Contains(BallsManager.ballsActive, b => b.renderer.sharedMaterial == GreatBall.actualMaterial);
		Assert.True(Tutorial.inTutorial);
		host.Execute("wait 1");
		Assert.Equal("10.00", Play.Text("TimerText"));
	}

	[Fact]
	public void MatchClearsBallAndStartsTimer()
	{
		Host host = Play.Start();
		Ball ball = Play.Ball(true);
		host.Tap(ball);
		Assert.False(Tutorial.inTutorial);
		Assert.Null(GameObject.Find("Tutorial"));
		Assert.Equal(20, Score.score);
		Assert.Equal(11f, TimeGame.f_TimerGame, 1);
		Assert.Contains(ball, BallsManager.ballsInactive);
		host.Execute("wait 0.5");
		Assert.Equal(Vector3.zero, ball.transform.localScale);
		Assert.True(Play.Find<ParticleSystem>("Particles").emitted > 0);
		Assert.Equal("10.47", Play.Text("TimerText"));
	}

	[Fact]
	public void WrongColourAndBlackPenalties()
	{
		Host host = Play.Start();
		host.Tap(Play.Ball(false));
		Assert.Empty(BallsManager.ballsInactive);
		Assert.Equal(8f, TimeGame.f_TimerGame, 1);
		host.Tap(Play.Ball(true));
		host.Tap(Play.Ball(true));
		Assert.Equal(20 * 1 + 20 * 2, Score.score);
		Ball back = BallsManager.ballsInactive[0];
		host.Tap(Play.Ball(false));
		Assert.Single(BallsManager.ballsInactive);
		Assert.Equal(0, Score.countBalls);
		host.Tap(Play.Ball(true));
		host.Execute("wait 0.5");
		host.Tap(BallsManager.ballsBlack.First(b => !BallsManager.ballsSuperActive.Any(s => s.transform.parent == b.transform)));
		Assert.Empty(BallsManager.ballsInactive);
		Assert.Equal(0, Score.score);
		Assert.Equal("-10", Play.Text("SumTime"));
		host.Execute("wait 0.5");
		Assert.Equal(Vector3.one, back.transform.localScale);
	}

	[Fact]
	public void ScoreScalesByStreakAndPenaltyWipes()
	{
		Play.Start();
		Score.SumScore(20);
		Score.SumScore(20);
		Assert.Equal(60, Score.score);
		Assert.Equal("+40", Play.Text("MoreScore"));
		Score.SumScore(-5);
		Assert.Equal(45, Score.score);
		Assert.Equal("-5", Play.Text("MoreScore"));
		Assert.Equal(0, Score.countBalls);
		Score.SumScore(1);
		Assert.Equal(0, Score.score);
		Assert.Equal("-45", Play.Text("MoreScore"));
	}

	[Fact]
	public void SuperBallMatchDestroysItElsePenalty()
	{
		Host host = Play.Start();
		SuperBall super = BallsManager.ballsSuperActive[0];
		GreatBall.actualMaterial = BallsManager.bMats.First(m => m != super.renderer.sharedMaterial && m.color != Color.black);
		host.Tap(super);
		Assert.Equal(8f, TimeGame.f_TimerGame, 1);
		Assert.Equal(3, BallsManager.ballsSuperActive.Count);
		GreatBall.actualMaterial = super.renderer.sharedMaterial;
		host.Tap(super);
		host.Tap(super);
		Assert.Equal(20, Score.score);
		Assert.Equal(2, BallsManager.ballsSuperActive.Count);
		host.Execute("wait 0.6");
		Assert.False(super);
	}

	[Fact]
	public void FieldReshufflesAndTargetStaysOnField()
	{
		Host host = Play.Start();
		Ball[] blacks = BallsManager.ballsBlack.ToArray();
		host.Execute("wait 3.1");
		Assert.All(blacks, b => Assert.NotEqual(Color.black, b.renderer.sharedMaterial.color));
		Assert.All(blacks, b => Assert.Contains(b, BallsManager.ballsActive));
		Assert.Equal(4, BallsManager.ballsBlack.Count);
		Assert.All(BallsManager.ballsBlack, b => Assert.Equal(Color.black, b.renderer.sharedMaterial.color));
		host.Execute("wait 2.5");
		Assert.Equal(GreatBall.actualMaterial, Play.Find<Renderer>("GreatBall").sharedMaterial);
		Assert.Contains(BallsManager.ballsActive, b => b.renderer.sharedMaterial == GreatBall.actualMaterial);
	}

	[Fact]
	public void LastSuperBallTakesItsBallsColour()
	{
		Host host = Play.Start();
		SuperBall last = BallsManager.ballsSuperActive[0];
		foreach (SuperBall s in BallsManager.ballsSuperActive.Skip(1).ToList()) BallsManager.ballsSuperActive.Remove(s);
		Ball parent = last.transform.parent.GetComponent<Ball>();
		BallsManager.ballsInactive.AddRange(BallsManager.ballsActive.Concat(BallsManager.ballsBlack).Where(b => b != parent));
		BallsManager.ballsActive.RemoveAll(b => b != parent);
		BallsManager.ballsBlack.Clear();
		host.Execute("wait 0.1");
		Assert.Equal(parent.renderer.sharedMaterial, last.renderer.sharedMaterial);
	}

	[Fact]
	public void TimeRunsOutAndBestScoreIsKept()
	{
		Host host = Play.Start();
		host.Tap(Play.Ball(true));
		host.Execute("wait 12");
		Assert.True(Game.over);
		Assert.True(GameObject.Find("PopUpLost").activeSelf);
		Assert.Equal(20, PlayerPrefs.GetInt("Score"));
		Assert.Equal("20", Play.Text("BestAtLoose"));
		Assert.Equal("0.00", Play.Text("TimerText"));
	}

	[Fact]
	public void ClearingAllWinsWithFinalScoreAndWinSequence()
	{
		Host host = Play.Start();
		Play.ToTheEnd(host);
		Assert.True(Play.Find<ParticleSystem>("Explosion").isPlaying);
		Assert.False(Play.Find<ParticleSystem>("ParticlesFell").isPlaying);
		Assert.Null(GameObject.Find("GreatBall"));
		host.Execute("wait 1.05");
		Assert.True(Play.Find<ParticleSystem>("ParticlesFell").isPlaying);
		Assert.Null(GameObject.Find("WinTexture"));
		host.Execute("wait 1.05");
		Assert.NotNull(GameObject.Find("WinTexture"));
		Assert.Null(GameObject.Find("PopUpWin"));
		host.Execute("wait 1.1");
		Assert.NotNull(GameObject.Find("NewBest"));
		Assert.Equal(Score.score + "\n\n" + Score.score, Play.Text("FinalScore"));
		Assert.Equal(Score.score, PlayerPrefs.GetInt("Score"));
	}

	[Fact]
	public void PauseAndContinueKeepTimerOffInTutorial()
	{
		Host host = Play.Start();
		host.Execute("key Escape");
		Assert.True(GameObject.Find("PopUpPause").activeSelf);
		Assert.False(Play.Find<RayCaster>("Main Camera").enabled);
		host.Execute("tap ButtonContinue");
		Assert.Null(GameObject.Find("PopUpPause"));
		Assert.True(Play.Find<RayCaster>("Main Camera").enabled);
		Assert.False(Play.Find<TimeGame>("Time").enabled);
		host.Tap(Play.Ball(true));
		host.Execute("tap ButtonPause");
		host.Execute("wait 1");
		Assert.Equal(11f, TimeGame.f_TimerGame, 1);
		host.Execute("tap ButtonContinue");
		Assert.True(Play.Find<TimeGame>("Time").enabled);
		Assert.True(Play.Find<Rotate>("Balls").enabled);
	}

	[Fact]
	public void PlacementAndMotion()
	{
		Host host = Play.Start();
		host.Execute("wait 0.1");
		Vector3 pause = Camera.main.WorldToScreenPoint(GameObject.Find("ButtonPause").transform.position);
		Assert.Equal(0.92f * Screen.width, pause.x, 1);
		Assert.Equal(0.96f * Screen.height, pause.y, 1);
		Assert.Equal(5, Play.Find<Renderer>("ButtonPause").sortingOrder);
		Vector3 before = GameObject.Find("Ball0").transform.position;
		Quaternion lines = GameObject.Find("Lines0").transform.localRotation;
		host.Execute("key Escape");
		host.Execute("tap ButtonContinue");
		host.Execute("wait 1");
		Assert.NotEqual(before, GameObject.Find("Ball0").transform.position);
		Assert.NotEqual(lines.y, GameObject.Find("Lines0").transform.localRotation.y);
	}
}
