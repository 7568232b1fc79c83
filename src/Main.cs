using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The start: builds what the scene file held (the cameras, every screen on the main camera, the
/// drawing plane, the game-over objects, the sound manager and EasyTouch), then runs the engine
/// loop on the input commands of stdin.
/// </summary>
public static class Scene
{
	static int Main(string[] args)
	{
		Build();
		return UnityEngine.Runtime.Run(Console.In);
	}

	/// <summary>
	/// A fresh world with the scene in it, HomeUI showing.
	/// </summary>
	public static void Build()
	{
		UnityEngine.Runtime.Reset();

		GameObject soundManager = new GameObject("SoundManager");
		soundManager.AddComponent<AudioSource>();
		soundManager.AddComponent<SoundManager>();
		new GameObject("EasyTouch").AddComponent<EasyTouch>();

		// The camera that draws the strokes into the render textures of the draw and guess screens.
		GameObject gamePlay = new GameObject("GamePlayCam");
		Camera gamePlayCam = gamePlay.AddComponent<Camera>();
		gamePlayCam.orthographic = true;
		gamePlayCam.orthographicSize = 5;
		gamePlay.AddComponent<LineRenderer>();
		GameObject plane = new GameObject("DrawingPlane");
		plane.AddComponent<MeshRenderer>();
		plane.AddComponent<scale>().gameplayCam = gamePlayCam;
		// The prefab every replayed stroke is cloned from; the guess screen finds the clones by tag.
		GameObject line = new GameObject("Line");
		line.AddComponent<LineRenderer>();
		line.tag = "lines";
		UnityEngine.Runtime.MakePrefab(line);

		// Built inactive, as a scene loads: Awake and OnEnable run once every field is set.
		GameObject main = new GameObject("Main Camera");
		main.SetActive(false);
		main.tag = "MainCamera";
		Camera mainCam = main.AddComponent<Camera>();
		mainCam.orthographic = true;
		mainCam.orthographicSize = 10;
		main.transform.position = new Vector3(0, 0, -10);
		main.AddComponent<Global>();
		main.AddComponent<UserInfo>();
		main.AddComponent<HomeUI>();
		Add<LoginUI>(main);
		Add<GameSelectionUI>(main);
		Add<CreateGameUI>(main);
		Add<HeaderMenuUI>(main);
		Add<SettingMenu>(main);
		Add<AccountSettingUI>(main);
		Add<AboutUI>(main);
		Add<FacebookUI>(main);
		Add<BombPurchaseUI>(main);
		Add<CoinPurchaseUI>(main);
		Add<GameIntializationUI>(main);
		DrawscreenUI draw = Add<DrawscreenUI>(main);
		draw.GamePlayCam = gamePlayCam;
		draw.m = Meshes();
		draw.mat = new Material();
		draw.matLine = new Material();
		draw.disablePlaneImg = new Texture2D(720, 1280);
		draw.backUp = new List<RenderTexture>();
		GuessScreenUI guess = Add<GuessScreenUI>(main);
		guess.GamePlayCam = gamePlayCam;
		guess.m = Meshes();
		guess.mat = new Material();
		guess.matLine = new Material();
		guess.disablePlaneImg = new Texture2D(720, 1280);
		guess.backUp = new List<RenderTexture>();
		guess.lastPhoto = new RenderTexture(720, 1280, 24);
		guess.myLineRenderer = line;
		GameOverUI over = Add<GameOverUI>(main);
		over.GameoverVideoPlane = Part("GameoverVideoPlane", true);
		over.NewRecordVideoPlane = Part("NewRecordVideoPlane", true);
		over.GameoverMovie = Part("GameoverMovie", false);
		over.GameoverMovie.AddComponent<MobileMovieTexture>();
		over.NewRecordMovie = Part("NewRecordMovie", false);
		over.NewRecordMovie.AddComponent<MobileMovieTexture>();
		over.Photo1 = Part("Photo1", false);
		over.Photo1.AddComponent<MeshRenderer>();
		over.Photo2 = Part("Photo2", false);
		over.Photo2.AddComponent<MeshRenderer>();
		over.NamePos1 = Part("NamePos1", false);
		over.NamePos1.transform.position = new Vector3(-3, 4, 0);
		over.NamePos2 = Part("NamePos2", false);
		over.NamePos2.transform.position = new Vector3(3, -4, 0);
		over.Center = Part("Center", false);
		// The planes and photos show only on the game-over timeline.
		foreach(GameObject shown in new[]{ over.GameoverVideoPlane, over.NewRecordVideoPlane, over.Photo1, over.Photo2 })
			shown.SetActive(false);
		Add<test2>(main);
		Add<Constants>(main);
		main.SetActive(true);
	}

	static T Add<T>(GameObject main) where T : MonoBehaviour
	{
		T component = main.AddComponent<T>();
		component.enabled = false;
		return component;
	}

	static GameObject Part(string name, bool audio)
	{
		GameObject gameObject = new GameObject(name);
		if(audio)
			gameObject.AddComponent<AudioSource>();
		return gameObject;
	}

	static Mesh[] Meshes()
	{
		return new Mesh[]{ new Mesh(), new Mesh(), new Mesh(), new Mesh() };
	}
}
