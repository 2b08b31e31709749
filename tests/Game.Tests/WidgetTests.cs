using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The camera scripts and the small UI helpers, each on its own terms (issue 13): the GameCam's
/// blends and the builder's views and drag scrolling, the other cameras, and the small widgets.
/// </summary>
public class WidgetTests : GameTest
{
	/// <summary>Where a camera or widget sends its message: records each message it gets.</summary>
	public class Inbox : Recieves_Callback
	{
		public readonly List<string> got = new List<string>();
		public override void OnCallback() { got.Add("OnCallback"); }
		public override void OnCallback(int choice) { got.Add("OnCallback " + choice); }
		void Arrived() { got.Add("Arrived"); }
		void Chosen() { got.Add("Chosen"); }
		void Pressed(int down) { got.Add("Pressed " + down); }
	}

	static void At(Component c, Vector3 where, float within = 0.2f)
	{
		Assert.True(Vector3.Distance(where, c.transform.position) < within, c.name + " at " + c.transform.position + ", expected " + where);
	}

	static void Facing(Component c, Vector3 forward)
	{
		Assert.True(Vector3.Distance(forward.normalized, c.transform.forward) < 0.05f, c.name + " faces " + c.transform.forward + ", expected " + forward.normalized);
	}

	static Transform Point(string name, Vector3 position)
	{
		Transform t = new GameObject(name).transform;
		t.position = position;
		return t;
	}

	/// <summary>The main camera with its GameCam and blend points (a Manager_Game must exist for its Start).</summary>
	static GameCam MainCam(Vector3 position)
	{
		Make<Manager_Game>("Manager_Game").enabled = false;
		GameCam cam = Make<GameCam>("Main Camera");
		cam.tag = "MainCamera";
		cam.gameObject.AddComponent<Camera>();
		cam.gameObject.AddComponent<BlendPointController>();
		cam.transform.position = position;
		return cam;
	}

	/// <summary>A scene view the GameCam can blend to, as a level places it: an EditorCam that registers itself.</summary>
	static EditorCam View(int id, Vector3 position, Vector3 forward)
	{
		EditorCam view = Make<EditorCam>("View " + id);
		view.autoCreate = true;
		view.blendPointID = id;
		view.transform.position = position;
		view.transform.forward = forward;
		return view;
	}

	static float Alpha(UIWidget w) { return w.color.a; }

	// ---- job 1: camera blends ----

	[Fact]
	public void GameCam_BlendsToAPointAPositionANamedCameraTheOriginAndBack()
	{
		Vector3 origin = new Vector3(0, 10, -10);
		GameCam cam = MainCam(origin);
		Vector3 courtView = new Vector3(20, 5, 0);
		Vector3 courtLook = new Vector3(0, -1, 1);
		EditorCam view = View(3, courtView, courtLook);
		Inbox inbox = Make<Inbox>("Inbox");
		EngineHost.Run(1.1f);
		Assert.True(view == null, "the EditorCam removes itself once registered");
		At(cam, origin);
		Assert.True(cam.IsAtOrigin());

		// A point, with its completion message sent once on arrival.
		cam.completionTarget = inbox.gameObject;
		cam.completionMessage = "Arrived";
		cam.BlendToPoint(new BlendPoint { ID = 9, position = new Vector3(0, 3, 0), forward = Vector3.forward }, 0.5f);
		EngineHost.Run(0.25f);
		Assert.True(cam.IsBlending());
		Assert.Empty(inbox.got);
		EngineHost.Run(0.35f);
		Assert.False(cam.IsBlending());
		At(cam, new Vector3(0, 3, 0));
		Assert.Equal(9, cam.LiveID());
		Assert.Equal(new[] { "Arrived" }, inbox.got);

		// A position, calling its caller back.
		cam.BlendToPosition(new Vector3(5, 3, 5), Vector3.right, 0.5f, inbox);
		EngineHost.Run(0.6f);
		At(cam, new Vector3(5, 3, 5));
		Facing(cam, Vector3.right);
		Assert.Equal(new[] { "Arrived", "OnCallback" }, inbox.got);

		// A named camera, the origin, and back to where it was.
		cam.BlendToCamera(3, 0.5f);
		EngineHost.Run(0.6f);
		At(cam, courtView);
		Facing(cam, courtLook);
		Assert.Equal(3, cam.LiveID());
		cam.BlendToOrigin(0.5f, false);
		EngineHost.Run(0.6f);
		At(cam, origin);
		Assert.True(cam.IsAtOrigin());
		cam.BlendToLast(0.5f);
		EngineHost.Run(0.6f);
		At(cam, courtView);
		Facing(cam, courtLook);
		Assert.Equal(-1, cam.LiveID());
		// Locked, a blend is ignored, and so is its caller: the next blend calls nobody back.
		cam.Lock();
		cam.BlendToPosition(Vector3.zero, Vector3.forward, 0.5f, inbox);
		cam.Unlock();
		cam.BlendToOrigin(0.5f, false);
		EngineHost.Run(0.6f);
		At(cam, origin);
		Assert.Equal(new[] { "Arrived", "OnCallback" }, inbox.got);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void BuilderCam_BlendsToNamedViews_AndDragScrollsWithInertia()
	{
		Vector3 origin = new Vector3(0, 50, 0);
		GameCam cam = MainCam(origin);
		View(4, new Vector3(0, 10, 30), Vector3.forward);
		builderCam builder = Make<builderCam>("Builder");
		builder.courtCamID = 4;
		builder.maxSpeed = 20f;
		builder.maxSpeedDist = 5f;
		builder.maxDragDistance = 10f;
		UISendMessageOnPress background = Make<UISendMessageOnPress>("Background Button");
		background.tag = "Background Button";
		background.functionName = "IsScrolling";
		courtSelector lot = Make<courtSelector>("Court lot");
		lot.enabled = false;	// its own start reads the world menu, which is not here
		EngineHost.Run(1.1f);
		Assert.Same(builder.gameObject, background.target);

		builder.BlendTo("court");
		EngineHost.Run(1.2f);
		At(cam, new Vector3(0, 10, 30));
		Assert.Equal(4, builder.GetCurrentID());
		Assert.False(lot.gameObject.activeSelf);	// the court lot is hidden in the court view
		builder.BlendTo("main");
		EngineHost.Run(1.2f);
		At(cam, origin);
		Assert.True(lot.gameObject.activeSelf);

		// Pressing the background and moving the mouse right drags the city along: the camera goes left.
		Send(background, "OnPress", true);
		EngineHost.SetAxis("Mouse X", 1f);
		EngineHost.Run(0.5f);
		float released = cam.transform.position.x;
		Assert.True(released < -3f, "dragged to " + released);
		Send(background, "OnPress", false);
		EngineHost.SetAxis("Mouse X", 0f);
		EngineHost.Run(0.3f);
		float glided = cam.transform.position.x;
		Assert.True(glided < released - 1f, "keeps gliding after release: " + released + " -> " + glided);
		EngineHost.Run(3f);
		float settled = cam.transform.position.x;
		EngineHost.Run(0.5f);
		Assert.True(settled < glided && Mathf.Abs(cam.transform.position.x - settled) < 0.05f, "comes to rest: " + glided + " -> " + settled);
		Assert.Equal(50f, cam.transform.position.y, 1);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- job 2: the other cameras ----

	[Fact]
	public void PathCam_TourStartsAfterSevenIdleSeconds_AndTheMouseStopsIt()
	{
		Vector3 origin = new Vector3(0, 10, -10);
		GameCam cam = MainCam(origin);
		PathCamController tour = Make<PathCamController>("Tour");
		Child<PathCam>(tour, "Path").pathPoints = new[] { Point("P1", new Vector3(6, 10, -10)), Point("P2", new Vector3(6, 10, -4)) };

		EngineHost.Run(6.5f);
		At(cam, origin);
		EngineHost.Run(1.5f);
		Assert.True(cam.transform.position.x > 1f, "touring: " + cam.transform.position);

		EngineHost.MousePosition = new Vector3(100, 100, 0);
		EngineHost.Run(2.5f);
		At(cam, origin);
		Facing(cam, Vector3.forward);
		Assert.True(cam.GetComponent<iTween>() == null, "the tour is stopped");
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void FollowCameras_RunnerCamSpotlightAndSwitchCamMode_EachDoTheirOwnThing()
	{
		Transform runner = Point("Runner", Vector3.zero);
		RunnerCam follow = Make<RunnerCam>("RunnerCam");
		follow.transform.position = new Vector3(0, 3, -8);
		follow.target = runner.gameObject;
		SpotlightLookAt spot = Make<SpotlightLookAt>("Spotlight");
		spot.transform.position = new Vector3(0, 10, 0);
		spot.target = runner;
		EngineHost.Step();

		runner.position = new Vector3(12, 1, 5);
		EngineHost.Step();
		At(follow, new Vector3(12, 3, -8), 0.01f);
		Facing(spot, runner.position - spot.transform.position);

		// C cycles the camera scripts: one runs at a time.
		SwitchCamMode modes = Make<SwitchCamMode>("Modes");
		modes.cameraScripts = new MonoBehaviour[] { follow, spot };
		EngineHost.Step();
		Assert.True(follow.enabled && !spot.enabled);
		EngineHost.SetKey(KeyCode.C, true);
		EngineHost.Step();
		EngineHost.SetKey(KeyCode.C, false);
		runner.position = new Vector3(-4, 1, 5);
		EngineHost.Step();
		Assert.True(!follow.enabled && spot.enabled);
		At(follow, new Vector3(12, 3, -8), 0.01f);
		Facing(spot, runner.position - spot.transform.position);
		EngineHost.SetKey(KeyCode.C, true);
		EngineHost.Step();
		EngineHost.SetKey(KeyCode.C, false);
		EngineHost.Step();
		Assert.True(follow.enabled && !spot.enabled);
		At(follow, new Vector3(-4, 3, -8), 0.01f);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ShotCameras_SloMoAndThreePointCameraOrbitInSlowMotion_DragCamPans_CrowdCheers()
	{
		// SloMoCameraScript: a quarter speed for half a second of game time, swinging around the target.
		Transform hoop = Point("Hoop", Vector3.zero);
		SloMoCameraScript slo = Make<SloMoCameraScript>("SloMoCam");
		slo.transform.position = new Vector3(0, 4, -8);
		slo.target = hoop;
		EngineHost.Step();
		slo.ActivateSlowMo();
		Assert.Equal(0.25f, Time.timeScale);
		Assert.Equal(0.00625f, Time.fixedDeltaTime, 5);
		EngineHost.Run(1f);
		Assert.Equal(0.25f, Time.timeScale);
		Assert.True(slo.transform.position.z > 0f, "swung behind the target: " + slo.transform.position);
		Facing(slo, hoop.position - slo.transform.position);
		EngineHost.Run(1.2f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.02f, Time.fixedDeltaTime, 5);

		// CameraScript: follows the shooter at its offset, and orbits while the three-point game is slowed.
		ThreePointMinigameScript game = Make<ThreePointMinigameScript>("MinigameBase");
		game.enabled = false;
		Transform shooter = Point("Shooter", new Vector3(10, 0, 0));
		CameraScript shot = Make<CameraScript>("ShotCam");
		shot.target = shooter;
		shot.target2 = Point("Goal", new Vector3(10, 3, 10));
		shot.offset = new Vector3(0, 2, -5);
		EngineHost.Run(0.2f);
		At(shot, new Vector3(10, 2, -5), 0.01f);
		Facing(shot, new Vector3(0, 1, 15));
		game.slowFactor = 0.25f;
		game.slowTimer = game.slowTimeLimit / 2;
		EngineHost.Step();
		Assert.True(shot.transform.position.z > 0f, "orbited to the far side: " + shot.transform.position);
		game.slowFactor = 1f;
		EngineHost.Step();
		At(shot, new Vector3(10, 2, -5), 0.01f);

		// DragCam: UI drags that fall through pan the main camera; a collision pushes it back and blocks drags.
		Camera main = Make<Camera>("Main Camera");
		main.tag = "MainCamera";
		DragCam drag = Make<DragCam>("DragSurface");
		EngineHost.Step();
		Assert.Same(drag.gameObject, UICamera.fallThrough);
		UICamera.fallThrough.SendMessage("OnDrag", new Vector2(10, -20));
		At(main, new Vector3(-3, 0, 6), 0.01f);
		Send(drag, "OnCollisionEnter", new Collision());
		At(main, new Vector3(-3, 0, 6) - new Vector3(-3, 0, 6).normalized * 2, 0.01f);
		Vector3 pushed = main.transform.position;
		UICamera.fallThrough.SendMessage("OnDrag", new Vector2(10, 0));
		At(main, pushed, 0.01f);
		Send(drag, "OnCollisionExit", new Collision());
		UICamera.fallThrough.SendMessage("OnDrag", new Vector2(10, 0));
		At(main, pushed + new Vector3(-3, 0, 0), 0.01f);

		// camraScript: turnOn cheers and lights the particles for three seconds.
		camraScript crowd = Make<camraScript>("Crowd");
		AudioSource cheer = crowd.gameObject.AddComponent<AudioSource>();
		cheer.clip = new AudioClip { length = 5f };
		ParticleRenderer confetti = Child<ParticleRenderer>(crowd, "Confetti");
		EngineHost.Step();
		Assert.False(confetti.enabled);
		crowd.turnOn();
		Assert.True(cheer.isPlaying && confetti.enabled);
		EngineHost.Run(2.5f);
		Assert.True(confetti.enabled);
		EngineHost.Run(0.7f);
		Assert.False(confetti.enabled);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- job 3: small widgets ----

	static DropDown Drop(string name, Inbox inbox, params string[] options)
	{
		GameObject prefabs = new GameObject(name + " Prefabs");
		prefabs.SetActive(false);
		GameObject row = Obj(prefabs, "Row");
		row.AddComponent<UISendIntMessageOnClick>();
		Child<UILabel>(row, "Text");

		DropDown drop = Make<DropDown>(name);
		drop.options = options;
		drop.maxOptions = 6;
		drop.dropDownLabel = Child<UILabel>(drop, "Label");
		drop.bgPanel = Child<UIFilledSprite>(drop, "Background");
		drop.grid = Child<GridInstantiater>(drop, "Grid");
		drop.grid.prefab = row;
		drop.grid.parentTrans = Obj(drop, "Rows").transform;
		drop.callbackTarget = inbox.transform;
		drop.callbackFunction = "Chosen";
		drop.groupedDropDowns = new DropDown[0];
		return drop;
	}

	[Fact]
	public void Widgets_MenusAndButtons_DoWhatTheyShow()
	{
		Inbox inbox = Make<Inbox>("Inbox");
		DropDown teams = Drop("Teams", inbox, "Street", "High School", "College");
		DropDown courts = Drop("Courts", inbox, "Park", "Gym");
		teams.groupedDropDowns = new[] { courts };
		ScrollIndicator scroll = Make<ScrollIndicator>("ScrollIndicator");
		scroll.upArrow = new GameObject("Up");
		scroll.downArrow = new GameObject("Down");
		scroll.scrollTrans = Point("List", Vector3.zero);
		scroll.downBoundPos = new Vector3(0, -10, 0);
		scroll.distThreshold = 1f;
		ToggleButton toggle = Make<ToggleButton>("Toggle");
		toggle.offSprite = Child<UISprite>(toggle, "Off");
		toggle.onSprite = Child<UISprite>(toggle, "On");
		toggle.onHover = toggle.onClick = true;
		toggle.clickHighlightTime = 0.5f;
		MaterialToggle light = Make<MaterialToggle>("Sign");
		Material lit = new Material(Shader.Find("Lit")), unlit = new Material(Shader.Find("Unlit"));
		light.gameObject.AddComponent<MeshRenderer>().materials = new[] { new Material(Shader.Find("Frame")), unlit };
		light.matIndex = 1;
		light.onMat = lit;
		light.offMat = unlit;
		UI_MouseOver hover = Make<UI_MouseOver>("Hover");
		hover.selector = new GameObject("Selector");
		EngineHost.Step();

		// DropDown: collapsed; opening shows its rows (and closes the grouped one); a row click selects it.
		Assert.Equal(0f, teams.bgPanel.fillAmount);
		Assert.False(teams.grid.parentTrans.gameObject.activeSelf);
		courts.ExpandDropdown(true);
		teams.ToggleExpand();
		Assert.Equal(0.5f, teams.bgPanel.fillAmount);
		Assert.True(teams.grid.GridInstances[2].activeInHierarchy);
		Assert.Equal("College", teams.grid.GridInstances[2].GetComponentInChildren<UILabel>().text);
		Assert.False(courts.grid.parentTrans.gameObject.activeSelf);
		Send(teams.grid.GridInstances[2].GetComponent<UISendIntMessageOnClick>(), "OnClick");
		Assert.Equal("College", teams.dropDownLabel.text);
		Assert.Equal(2, teams.SelectedItem);
		Assert.Equal(new[] { "Chosen" }, inbox.got);
		Assert.Equal(0f, teams.bgPanel.fillAmount);
		Assert.False(teams.grid.parentTrans.gameObject.activeSelf);

		// ScrollIndicator: each arrow shows while the list is away from that end.
		Assert.True(!scroll.upArrow.activeSelf && scroll.downArrow.activeSelf);
		scroll.scrollTrans.position = new Vector3(0, -5, 0);
		EngineHost.Step();
		Assert.True(scroll.upArrow.activeSelf && scroll.downArrow.activeSelf);
		scroll.scrollTrans.position = new Vector3(0, -10, 0);
		EngineHost.Step();
		Assert.True(scroll.upArrow.activeSelf && !scroll.downArrow.activeSelf);

		// ToggleButton: highlighted while hovered, for a while after a click, and by state 1.
		Assert.Equal(new[] { 1f, 0f }, new[] { Alpha(toggle.offSprite), Alpha(toggle.onSprite) });
		Send(toggle, "OnHover", true);
		Assert.Equal(new[] { 0f, 1f }, new[] { Alpha(toggle.offSprite), Alpha(toggle.onSprite) });
		Send(toggle, "OnHover", false);
		Send(toggle, "OnClick");
		EngineHost.Run(0.3f);
		Assert.Equal(1f, Alpha(toggle.onSprite));
		EngineHost.Run(0.3f);
		Assert.Equal(new[] { 1f, 0f }, new[] { Alpha(toggle.offSprite), Alpha(toggle.onSprite) });
		Send(toggle, "OnState", 1);
		Assert.Equal(1f, Alpha(toggle.onSprite));
		Send(toggle, "OnState", 0);
		Assert.Equal(0f, Alpha(toggle.onSprite));

		// MaterialToggle swaps its one material slot.
		MeshRenderer sign = light.GetComponent<MeshRenderer>();
		Assert.Same(unlit, sign.materials[1]);
		light.Toggle();
		Assert.True(light.isOn);
		Assert.Same(lit, sign.materials[1]);
		light.SetOnOff(false);
		Assert.Same(unlit, sign.materials[1]);

		// UI_MouseOver shows its selector while the mouse is over.
		Assert.False(hover.selector.activeSelf);
		Send(hover, "OnMouseOver");
		Assert.True(hover.selector.activeSelf);
		Send(hover, "OnMouseExit");
		Assert.False(hover.selector.activeSelf);

		// MuteButton mutes and unmutes, the icon dimmed while muted.
		MuteButton mute = Make<MuteButton>("Mute");
		mute.icon = Child<UISprite>(mute, "Icon");
		Send(mute, "OnClick");
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0.5f, Alpha(mute.icon));
		Send(mute, "OnClick");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(1f, Alpha(mute.icon));

		// OpenHelpPage opens the help address.
		Send(Make<OpenHelpPage>("Help"), "OnClick");
		Assert.Equal(new[] { "http://www.game.example/faq" }, EngineHost.OpenedUrls);

		// UISendMessageOnPress sends 1 on press and 0 on release.
		UISendMessageOnPress press = Make<UISendMessageOnPress>("Hold");
		press.target = inbox.gameObject;
		press.functionName = "Pressed";
		Send(press, "OnPress", true);
		Send(press, "OnPress", false);
		Assert.Equal(new[] { "Chosen", "Pressed 1", "Pressed 0" }, inbox.got);

		// PlaySoundClick / PlaySoundBack play the button and back clicks.
		GameObject audio = new GameObject("Audio");
		AudioSource source = audio.AddComponent<AudioSource>();
		FSAudio sounds = audio.AddComponent<FSAudio>();
		sounds.uiButton = new AudioClip { name = "click", length = 1f };
		sounds.backButton = new AudioClip { name = "back", length = 1f };
		Send(Make<PlaySoundClick>("Button"), "OnClick");
		Assert.True(source.isPlaying && source.clip == sounds.uiButton);
		Send(Make<PlaySoundBack>("Back"), "OnClick");
		Assert.True(source.isPlaying && source.clip == sounds.backButton);
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>A panel whose widgets a ColorShiftEffectWidgets fades, with its label.</summary>
	static UILabel FadedLabel(Component owner)
	{
		ColorShiftEffectWidgets fade = Child<ColorShiftEffectWidgets>(owner, "Panel");
		Child<UISprite>(fade, "Background");
		return Child<UILabel>(fade, "Label");
	}

	[Fact]
	public void TipView_FadesATipInAndOut_AndShowsTheNextAfterClosing()
	{
		TipView tips = Make<TipView>("TipView");
		tips.cam = Make<Camera>("TipCam");
		tips.label = FadedLabel(tips);
		EngineHost.Step();
		Assert.False(tips.cam.enabled);

		tips.ShowTip("YOU HAVE NOT UNLOCKED THIS AREA!");
		EngineHost.Run(0.6f);
		Assert.Equal("YOU HAVE NOT UNLOCKED THIS AREA!", tips.label.text);
		Assert.True(tips.cam.enabled && tips.label.gameObject.activeInHierarchy);
		Assert.Equal(1f, Alpha(tips.label));

		// As LevelSelector does: close the shown tip, then show the next one.
		tips.DisplayUIElement(false);
		EngineHost.Run(0.6f);
		Assert.Equal(0f, Alpha(tips.label));
		Assert.False(tips.cam.enabled);
		tips.ShowTip("CLICK AGAIN TO ENTER THE LEVEL.");
		EngineHost.Run(0.6f);
		Assert.True(tips.cam.enabled && tips.label.gameObject.activeInHierarchy);
		Assert.Equal(1f, Alpha(tips.label));
		Assert.Equal("CLICK AGAIN TO ENTER THE LEVEL.", tips.label.text);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Widgets_TipsPopsAndTweens_ShowAndMove()
	{
		Tooltip tooltip = Make<Tooltip>("Tooltip");
		tooltip.cam = Make<Camera>("TooltipCam");
		tooltip.panel = Child<UISprite>(tooltip, "Panel");
		tooltip.info = Child<UILabel>(tooltip, "Info");
		TipViewStars stars = Make<TipViewStars>("StarTips");
		stars.label = FadedLabel(stars);
		UILabel score = Make<UILabel>("Score");
		UI_TextPopOnChange pop = score.gameObject.AddComponent<UI_TextPopOnChange>();
		UI_GrowAndFadeOnStart burst = Make<UI_GrowAndFadeOnStart>("Burst");
		Camera main = Make<Camera>("Main Camera");
		main.tag = "MainCamera";
		UI_TrackTarget tag = Make<UI_TrackTarget>("PlayerTag");
		tag.target = Point("Player", new Vector3(2, 1, 10)).gameObject;
		tag.UI_Camera = Make<Camera>("UICam");
		tag.UI_Camera.transform.position = new Vector3(100, 0, 0);
		MenuTween menu = Make<MenuTween>("Menu");
		Transform item = Point("Item", Vector3.zero);
		menu.items = new[] { item };
		menu.startPos = new[] { Point("Start", new Vector3(0, -5, 0)) };
		menu.endPos = new[] { Point("End", new Vector3(0, 2, 0)) };
		menu.times = new[] { 0.5f };
		menu.delays = new[] { 0.2f };
		ArrowTag arrow = Make<ArrowTag>("Arrow");
		MeshSwapper body = Make<MeshSwapper>("Body");
		for (int i = 0; i < 3; i++) Child<SkinnedMeshRenderer>(body, "Mesh" + i);
		body.baseMesh = 1;
		Assert.False(burst.gameObject.activeSelf);
		EngineHost.Step();
		At(item, new Vector3(0, -5, 0));

		// Tooltip opens and closes its camera, panel and text together.
		Assert.False(tooltip.cam.enabled || tooltip.panel.enabled || tooltip.info.enabled);
		tooltip.DisplayUIElement(true, null);
		Assert.True(tooltip.cam.enabled && tooltip.panel.enabled && tooltip.info.enabled);
		tooltip.DisplayUIElement(false, null);
		Assert.False(tooltip.cam.enabled || tooltip.panel.enabled || tooltip.info.enabled);

		// YesNoDialog, shown without a master, closes on cancel and frees the background again.
		YesNoDialog yesNo = Make<YesNoDialog>("YesNo");
		yesNo.cam = Make<Camera>("YesNoCam");
		yesNo.label = Child<UILabel>(yesNo, "Text");
		yesNo.pane = Child<UISprite>(yesNo, "Pane");
		yesNo.character = Child<UISprite>(yesNo, "Character");
		yesNo.yesButton = Child<UISendMessageOnClick>(yesNo, "Yes");
		yesNo.noButton = Child<UISendMessageOnClick>(yesNo, "No");
		BoxCollider background = Make<BoxCollider>("Background");
		background.tag = "Background Button";
		yesNo.DisplayUIElement(true);
		Assert.True(yesNo.cam.enabled && yesNo.noButton.gameObject.activeSelf && !background.enabled);
		yesNo.PressedCancel();
		Assert.False(yesNo.cam.enabled || yesNo.label.enabled || yesNo.noButton.gameObject.activeSelf);
		Assert.True(background.enabled);

		// TipViewStars fades its tip in, out, and switches it off at once.
		stars.ShowTip("Three in a row!");
		EngineHost.Run(0.6f);
		Assert.Equal("Three in a row!", stars.label.text);
		Assert.Equal(1f, Alpha(stars.label));
		stars.Close();
		EngineHost.Run(0.6f);
		Assert.Equal(0f, Alpha(stars.label));
		stars.Open();
		EngineHost.Run(0.6f);
		stars.TurnOff();
		Assert.Equal(0f, Alpha(stars.label));

		// UI_TextPopOnChange sets the text and pops it to about three times its size and back.
		pop.updateText("12");
		Assert.Equal("12", score.text);
		float biggest = 0f;
		for (int i = 0; i < 20; i++) {
			EngineHost.Step();
			biggest = Mathf.Max(biggest, score.transform.localScale.x);
		}
		Assert.InRange(biggest, 2.9f, 3.9f);
		Assert.Equal(Vector3.one, score.transform.localScale);

		// UI_GrowAndFadeOnStart hid itself at first; shown again, it grows for a second then hides.
		burst.gameObject.SetActive(true);
		EngineHost.Run(0.5f);
		Assert.True(burst.gameObject.activeSelf && burst.transform.localScale.x > 1.2f);
		EngineHost.Run(0.6f);
		Assert.False(burst.gameObject.activeSelf);

		// UI_TrackTarget keeps its UI object over the target's place on screen.
		Vector3 onScreen = main.WorldToScreenPoint(tag.target.transform.position);
		At(tag, new Vector3(100 + onScreen.x - Screen.width / 2, onScreen.y - Screen.height / 2, 10), 0.01f);
		Assert.True(tag.transform.position.x > 100f && tag.transform.position.y > 0f);

		// MenuTween has slid its item from its start to its end place (after its delay and time).
		At(item, new Vector3(0, 2, 0));

		// ArrowTag bounces up by its distance and back, again and again.
		float top = 0f, bottom = 5f;
		for (int i = 0; i < 60; i++) {
			EngineHost.Step();
			top = Mathf.Max(top, arrow.transform.position.y);
			bottom = Mathf.Min(bottom, arrow.transform.position.y);
		}
		Assert.InRange(top, 4.9f, 5.01f);
		Assert.InRange(bottom, -0.01f, 0.1f);

		// MeshSwapper shows one body mesh at a time.
		Assert.Equal("Mesh1", Shown(body));
		body.NextMesh();
		Assert.Equal("Mesh2", Shown(body));
		body.NextMesh();
		Assert.Equal("Mesh0", Shown(body));
		body.SetMesh(2);
		Assert.Equal("Mesh2", Shown(body));
		Assert.Empty(EngineHost.Errors);
	}

	static string Shown(MeshSwapper body)
	{
		string shown = "";
		foreach (Transform child in body.transform)
			if (child.gameObject.activeSelf) shown += child.name;
		return shown;
	}

	[Fact]
	public void Widgets_ResultDisplays_ShowTheirValues()
	{
		NameValuePair row = Make<NameValuePair>("Row");
		row.nameLabel = Child<UILabel>(row, "Name");
		row.valueLabel = Child<UILabel>(row, "Value");
		row.SetNameValue("Shooting", "87");
		Assert.Equal(new[] { "Shooting", "87" }, new[] { row.nameLabel.text, row.valueLabel.text });

		// ResultUI counts each value up from 0, two digits each; -1 reads "win", other negatives "lose".
		ResultUI result = Make<ResultUI>("Results");
		UILabel[] labels = {
			result.Score = Child<UILabel>(result, "Score"), result.TotalShots = Child<UILabel>(result, "Total"),
			result.PerfectShots = Child<UILabel>(result, "Perfect"), result.MissedShots = Child<UILabel>(result, "Missed"),
			result.MaxStreak = Child<UILabel>(result, "Streak") };
		EngineHost.Step();
		result.setValues(3, 120, 5, 7, 4);
		Assert.Equal(new[] { "00", "00", "00", "00", "00" }, Texts(labels));
		EngineHost.Run(0.25f);
		Assert.InRange(int.Parse(result.TotalShots.text), 1, 5);
		EngineHost.Run(13f);
		Assert.Equal(new[] { "03", "99+", "05", "07", "04" }, Texts(labels));
		result.setValues(-1, 10, 10, 0, 10);
		Assert.Equal("win", result.Score.text);
		result.setValues(-2, 10, 0, 10, 0);
		EngineHost.Run(2f);
		Assert.Equal(new[] { "lose", "10", "00", "10", "00" }, Texts(labels));

		// ResultsScreen shows one quarter's (or the game's) stats of a team.
		ResultsScreen screen = Make<ResultsScreen>("ResultsPanel");
		screen.scoreLabel = Child<UILabel>(screen, "Score");
		screen.fgLabel = Child<UILabel>(screen, "FG");
		screen.tpLabel = Child<UILabel>(screen, "3P");
		screen.rbLabel = Child<UILabel>(screen, "RB");
		screen.stealLabel = Child<UILabel>(screen, "ST");
		teamStats team = new teamStats();
		teamStats.GameStats game = team.teamGameStats[4];
		game.points = 88; game.shotPercent = 0.475f; game.threePointers = 6; game.rebounds = 30; game.steals = 9;
		team.teamGameStats[1].points = 21;
		team.teamGameStats[1].shotPercent = 1f;
		screen.SetLabels(team, 4);
		Assert.Equal(new[] { "88", "47", "6", "30", "9" }, Texts(screen.scoreLabel, screen.fgLabel, screen.tpLabel, screen.rbLabel, screen.stealLabel));
		screen.SetLabels(team, 1);
		Assert.Equal(new[] { "21", "100" }, Texts(screen.scoreLabel, screen.fgLabel));

		// ThreePoint_UI_ApexBar fills to the percentage, kept within 0..100, in its colour.
		ThreePoint_UI_ApexBar bar = Make<ThreePoint_UI_ApexBar>("ApexBar");
		bar.fgSprite = Child<UIFilledSprite>(bar, "Fill");
		bar.setPercentage(45);
		Assert.Equal(0.45f, bar.fgSprite.fillAmount, 4);
		bar.setPercentage(130);
		Assert.Equal(1f, bar.fgSprite.fillAmount);
		bar.setColor(Color.red);
		Assert.Equal(Color.red, bar.fgSprite.color);
		Assert.Empty(EngineHost.Errors);
	}

	static string[] Texts(params UILabel[] labels)
	{
		string[] texts = new string[labels.Length];
		for (int i = 0; i < labels.Length; i++) texts[i] = labels[i].text;
		return texts;
	}
}
