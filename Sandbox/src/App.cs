/// <summary>
/// Keeps one process-wide App that owns the game's subsystems: Create builds it, Start constructs
/// the game, input and clock and starts the subsystems, Update ticks them each frame in a fixed
/// order with the clock first, and LateUpdate forwards only to the game. ReStart runs ShutDown and
/// then Start. The managers created by field initializers are kept across ReStart and only stopped
/// and started again, while Start replaces game, inputMgr and clock with new objects. Static
/// properties reach the subsystems through the instance; apart from Instance, only Game checks that
/// the instance exists.
/// </summary>
public class App
{
	/// <summary>
	/// Set by Create and cleared by Destroy; every static accessor reads through it.
	/// </summary>
	private static App instance;

	private Game game;
	private InputManager inputMgr;
	private Clock clock;
	private ThirdPartyLoginMgr thirdPartyLoginMgr;

	/// <summary>
	/// Created once with the App and reused after ReStart, which calls their ShutDown and then
	/// Start on the same objects.
	/// </summary>
	private BundleChecksumMgr bundleChecksumMgr = new BundleChecksumMgr();
	private LevelMgr levelMgr = new LevelMgr();
	private HTTPMgr httpMgr = new HTTPMgr();
	private ResMgr resMgr = new ResMgr();
	private StringResMgr stringMgr = new StringResMgr();
	private WWWFileMgr wwwMgr = new WWWFileMgr();
	private SoundControl soundMgr = new SoundControl();

	public void Start()
	{
		// A new Game and InputManager are built on every Start, so references taken before a
		// ReStart point to the old objects.
		game = new Game();
		inputMgr = new InputManager();

		game.Start();
		inputMgr.Start();
		httpMgr.Start();
		resMgr.Start();
		soundMgr.Start();
		levelMgr.Start();
		wwwMgr.Start();

		clock = new Clock();
		clock.Start();

		bundleChecksumMgr.Start();

		// The login manager comes from its own static accessor and is not stopped by ShutDown.
		thirdPartyLoginMgr = ThirdPartyLoginMgr.GetInstance();
	}

	public void Update()
	{
		clock.Update();
		inputMgr.Update();
		game.Update();
		resMgr.Update();
		levelMgr.Update();
		soundMgr.Update();
		wwwMgr.Update();
	}

	public void LateUpdate()
	{
		game.LateUpdate();
	}

	public static void Create()
	{
		instance = new App();
	}

	public static void Destroy()
	{
		// Safe to call before Create or twice, since a null instance skips ShutDown.
		if (instance != null)
		{
			instance.ShutDown();
		}
		instance = null;
	}

	public void ReStart()
	{
		ShutDown();
		Start();
	}

	private void ShutDown()
	{
		// game and clock are null until Start has run, so these checks let ShutDown run on an App
		// that was never started.
		if (game != null)
		{
			game.ShutDown();
		}
		if (httpMgr != null)
		{
			httpMgr.ShutDown();
		}
		if (resMgr != null)
		{
			resMgr.ShutDown();
		}
		if (levelMgr != null)
		{
			levelMgr.Shutdown();
		}
		if (wwwMgr != null)
		{
			wwwMgr.Shutdown();
		}
		if (bundleChecksumMgr != null)
		{
			bundleChecksumMgr.Shutdown();
		}
		if (clock != null)
		{
			clock.Shutdown();
		}
		if (soundMgr != null)
		{
			soundMgr.Shutdown();
		}
	}

	public static App Instance
	{
		get
		{
			return instance;
		}
	}

	public static Game Game
	{
		get
		{
			if (instance == null)
				return null;
			return instance.game;
		}
	}

	public static InputManager InputMgr
	{
		get
		{
			// Throws NullReferenceException before Create or after Destroy, like every accessor
			// below; only Game returns null instead.
			return instance.inputMgr;
		}
	}

	public static LevelMgr LevelMgr
	{
		get
		{
			return instance.levelMgr;
		}
	}

	public static ResMgr ResourceMgr
	{
		get
		{
			return instance.resMgr;
		}
	}

	public static BundleChecksumMgr BundleChecksumMgr
	{
		get
		{
			return instance.bundleChecksumMgr;
		}
	}

	public static WWWFileMgr WWWFileMgr
	{
		get
		{
			return instance.wwwMgr;
		}
	}

	public static StringResMgr StringResCtrl
	{
		get
		{
			return instance.stringMgr;
		}
	}

	public static Clock TimeClock
	{
		get
		{
			return instance.clock;
		}
	}

	public static SoundControl SndMgr
	{
		get
		{
			return instance.soundMgr;
		}
	}

	public static ThirdPartyLoginMgr LogginMgr
	{
		get
		{
			return instance.thirdPartyLoginMgr;
		}
	}
}
