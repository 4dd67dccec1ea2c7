using UnityEngine;
using System.Collections.Generic;

public class BallsManager : MonoBehaviour {

	public Ball[] gos;
	public Material[] ballsMaterials;
	/// <summary>
	/// Static copy of ballsMaterials, so Ball can pick materials without holding a reference; the
	/// last entry is the black material.
	/// </summary>
	public static Material[] bMats;

	/// <summary>
	/// Static lists outlive a scene reload, which is why Start clears each of them first.
	/// </summary>
	public static List<Ball> ballsActive = new List<Ball>();
	public static List<SuperBall> ballsSuperActive = new List<SuperBall>();
	public static List<Ball> ballsInactive = new List<Ball>();
	public static List<Ball> ballsBlack = new List<Ball>();

	/// <summary>
	/// Seconds left until the next SwitchAll; it is drawn again between 2 and 3 after each switch.
	/// </summary>
	private float timerSwitchAll;

	public GameObject superBall;
	public int maxSuperBalls;
	/// <summary>
	/// Makes sure the last-super-ball recolor in Update happens only once.
	/// </summary>
	private bool used;
	/// <summary>
	/// How many balls SwitchAll turns black; SwitchAll lowers it when too few active balls remain.
	/// </summary>
	public int countMaxBlacks;

	public bool testEasyGame;

	void Start () {
		ballsActive.Clear();
		ballsInactive.Clear();
		ballsBlack.Clear();
		ballsSuperActive.Clear();
		bMats = ballsMaterials;
		timerSwitchAll = Random.Range(2.0f, 3.0f);

		if (testEasyGame) {
			countMaxBlacks = 2;
			maxSuperBalls = 1;
		}
		
		for (var ball = 0; ball < gos.Length; ball++) {
			ballsActive.Add(gos[ball]);
		}

		for (var ball = 0; ball < countMaxBlacks; ball++) {
			// gos.Length - ball equals ballsActive.Count here, because one ball is removed on each
			// pass. For example, with 10 balls the third pass draws from 0 to 7.
			int rand = Random.Range(0, gos.Length - ball);
			ballsBlack.Add(ballsActive[rand]);
			ballsActive.RemoveAt(rand);
		}

		for (var ball = 0; ball < ballsActive.Count; ball++) {
			// Colored balls draw from every material except the last one, because the int upper
			// bound is exclusive.
			ballsActive[ball].renderer.sharedMaterial = bMats[Random.Range(0, ballsMaterials.Length-1)];
		}

		for (var ball = 0; ball < ballsBlack.Count; ball++) {
			ballsBlack[ball].renderer.sharedMaterial = bMats[bMats.Length-1];
		}

		// Host balls are set aside here so that each super ball gets a different host; they are
		// added back to ballsActive below.
		List<Ball> auxiliar = new List<Ball>();


		int index = Random.Range(0, ballsActive.Count);
		for (var i = 0; i < maxSuperBalls; i++) {
			GameObject sball = Instantiate(superBall, ballsActive[index].transform.localPosition, ballsActive[index].transform.localRotation) as GameObject;
			ballsSuperActive.Add(sball.GetComponent<SuperBall>());
			// Parenting the super ball to its host makes it move with that ball.
			sball.transform.parent = ballsActive[index].transform;
			sball.renderer.sharedMaterial = bMats[Random.Range(0, bMats.Length-1)];
			auxiliar.Add(ballsActive[index]);
			ballsActive.RemoveAt(index);
			index = Random.Range(0, ballsActive.Count);
		}

		for (var i = 0; i < auxiliar.Count; i++) {
			ballsActive.Add(auxiliar[i]);
		}



		auxiliar.Clear();
	}
	
	void Update () {
		timerSwitchAll -= Time.deltaTime;
		if (timerSwitchAll < 0f) {
			SwitchAll();
			Score.countBalls = 0;
			timerSwitchAll = Random.Range(2.0f, 3.0f);
		}

		// Runs once, when the list counts reach these exact values, and gives the remaining super
		// ball its host's material.
		if (!used && ballsActive.Count == 1 && ballsBlack.Count == 0 && ballsInactive.Count == 65 && ballsSuperActive.Count == 1) {
			used = true;
			GameObject last = GameObject.Find("SuperBall(Clone)").gameObject;
			print("ultima super ball");
			last.renderer.sharedMaterial = last.transform.parent.renderer.sharedMaterial;
		}
	}

	public void SwitchAll () {
		// desaparecer negras
		for (var ball = 0; ball < ballsBlack.Count; ball++) {
			ballsBlack[ball].animation.Play("Vibrate");
			ballsBlack[ball].isVibrating = true;
			ballsBlack[ball].toDo = 0;
		}
		ballsBlack.Clear();

		if (ballsActive.Count < countMaxBlacks) {
			// Example: a cap of 5 with 3 active balls gives 1 black ball; with 1 active ball the
			// result is -1, which is clamped to 0.
			countMaxBlacks = ballsActive.Count - 2;
			if (countMaxBlacks < 0) countMaxBlacks = 0;
		}

		// rellenar de negras un numero de bolas aleatorio del total
		int rand = Random.Range(0, ballsActive.Count);
		for (var ball = 0; ball < countMaxBlacks; ball++) {
			ballsActive[rand].animation.Play("Vibrate");
			ballsActive[rand].isVibrating = true;
			ballsActive[rand].toDo = 1;
			ballsBlack.Add(ballsActive[rand]);
			ballsActive.RemoveAt(rand);
			// Each draw is made from the shrunken list, so every ball chosen here is a different
			// one.
			rand = Random.Range(0, ballsActive.Count);
		}

		// vibrar y cambiar color un numero de bolas aleatorias 10-20
		int number;
		// With fewer than 25 active balls, 0 to Count-1 of them are recolored; otherwise 10 to 19
		// are, because the int upper bound is exclusive.
		if (ballsActive.Count < 25) {
			number = Random.Range(0, ballsActive.Count);
		} else {
			number = Random.Range(10, 20);
		}

		// Indices are drawn without removing the ball, so the same ball can be picked twice and
		// fewer distinct balls may change.
		rand = Random.Range(0, ballsActive.Count);
		for (var ball = 0; ball < number; ball++) {
			ballsActive[rand].animation.Play("Vibrate");
			ballsActive[rand].toDo = -1;
			ballsActive[rand].renderer.sharedMaterial = bMats[Random.Range(0, ballsMaterials.Length-1)];
			rand = Random.Range(0, ballsActive.Count);
		}
	}

	/// <summary>
	/// Clears the three ball lists; Game.Loose calls this when a round ends.
	/// </summary>
	public static void EmptyLists () {
		ballsActive.Clear();
		ballsBlack.Clear();
		ballsInactive.Clear();
	}
}
