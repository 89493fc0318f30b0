/*
 * Keeps a game-center achievement's progress in the player's data store. The constructor reads the
 * saved value under "Achievement." plus the name and passes it to InitializeValue. OnValueChanged
 * writes each new value back under that key. SessionValue is stored under its own key, and setting
 * it also assigns Value.
 */
using Alpha.Player;
using Hive.GameCenter;

public class Achievement : GcAchievement
{
	private string _caption;
	private string _description;
	private int _count;
	private string _name;
	private bool _oneSession;
	private int[] _answerIds;

	public Achievement (string name, int count, bool oneSession, params int[] answers) : 
		base (Achievements.GetAchievementId (name), 0, count)
	{
		// These keys are built once here, so a later change to Name leaves Caption and Description
		// unchanged.
		_caption = string.Format ("Ach.{0}.Title", name);
		_description = string.Format ("Ach.{0}.Description", name);
		_count = count;
		_name = name;
		_oneSession = oneSession;
		_answerIds = answers;
		
		// A missing entry starts the achievement at 0.
		InitializeValue (RealPlayer.DataRoot.GetInt32 ("Achievement." + _name, 0));
	}

	protected override void OnValueChanged (DataSource source, int value)
	{
		RealPlayer.DataRoot.SetInt32 ("Achievement." + _name, value, true);
		base.OnValueChanged (source, value);
	}

	public string Caption
	{
		get { return _caption; }
		set { _caption = value; }
	}

	public string Description
	{
		get { return _description; }
		set { _description = value; }
	}

	public int Count
	{
		get { return _count; }
		set { _count= value; }
	}

	public string Name
	{
		get { return _name; }
		set { _name= value; }
	}

	public bool OneSession
	{
		get { return _oneSession; }
		set { _oneSession = value; }
	}

	public int SessionValue
	{
		get
		{
			// Storage keys use the current _name on every call, so changing Name moves later reads
			// and writes to other keys.
			return RealPlayer.DataRoot.GetInt32("Achievement.OneSession." + _name, 0);
		}
		set
		{
			RealPlayer.DataRoot.SetInt32("Achievement.OneSession." + _name, value, true);
			// Value takes the session count itself, not a sum with the stored total.
			Value = value;
		}
	}

	public int[] AnswerIds
	{
		get { return _answerIds; }
	}
}
