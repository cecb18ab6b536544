/*
 * Picks quiz questions at random from a fixed table of sixty entries, one group of three per
 * planet or space probe. GetQuestion first draws an index (limited to a small demo subset while
 * MainController.isTrackingDemo is set), then redraws while the question is still in a shared
 * static queue of recent picks. Outside demo mode it records the index in PlayerPrefs and updates
 * the unique and total counters there. The queue is static, so its history is kept across every
 * call for the life of the app.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestionList {

	/// <summary>
	/// The most recently returned question strings, oldest first; GetQuestion rejects any draw
	/// still held here.
	/// </summary>
	private static Queue<string> recentlyAsked = new Queue <string> ();
	/// <summary>
	/// The queue is trimmed once it reaches this size, so after each call it holds at most 14
	/// strings and a question returns only after 14 others have been asked since.
	/// </summary>
	private static int UniqueInARow = 15;

	/// <summary>
	/// Indices into PlanetQuestions used in demo mode: 0–2 SUN, 33–35 MARINER, 9–11 EARTH, 18–20
	/// SATURN and 51–53 PIONEER, all three questions of each. With 15 entries and at most 14 in the
	/// recent queue, one draw is always still open.
	/// </summary>
	static int [] demoQuestions = new int[]{
		0, 1, 2, 
		33, 34, 35, 
		9, 10, 11,
		18, 19, 20,
		51, 52, 53 
	};

	/// <summary>
	/// Each entry is "NAME|key|text" with three questions per object in ffq, sq, oq order, so
	/// object g owns indices 3g to 3g+2; for example MARINER, the second probe after ten planets,
	/// owns 33–35.
	/// </summary>
	static string[] PlanetQuestions = new string[]{
		//Sun
		@"SUN|sun-ffq|Which object is a star full of hot glowing gases located at the heart of our solar system?",
		@"SUN|sun-sq|This planet's surface temperature is equivalent to Earth's core temperature.",
		@"SUN|sun-oq|What planet is able to hold on to matter and cause everything else to orbit around it?",
		//Mercury
		@"MERCURY|mercury-ffq|What planet takes less than 88 days to orbit the Sun?",
		@"MERCURY|mercury-sq|One year on this planet is equivalent to 88 days on Earth.",
		@"MERCURY|mercury-oq|What planet has become part of the mythology and legend of almost every culture throughout history on Earth?",
		//Venus
		@"VENUS|venus-ffq|What planet was named after the Roman goddess of love and beauty?",
		@"VENUS|venus-sq|One year on this planet is equivalent to 224 days on Earth.",
		@"VENUS|venus-oq|What planet is considered to be Earth's ""sister planet?""",
		//Earth
		@"EARTH|earth-ffq|What planet is 75% covered with water?",
		@"EARTH|earth-sq|This planet has only one moon.",
		@"EARTH|earth-oq|What planet is the only planet known to support life?",
		//Mars
		@"MARS|mars-ffq|What planet has a volcano three times the height of Mount Everest?",
		@"MARS|mars-sq|With freezing temperatures and two moons, which planet's year is equivilant to 687 earth days?",
		@"MARS|mars-oq|What planet has water only in its polar caps and underground?",
		//Jupiter
		@"JUPITER|jupiter-ffq|What planet has 10-hour days and is considered to be the largest in the solar system?",
		@"JUPITER|jupiter-sq|This planet has 67 moons and is the largest Gas Giant in our solar system.",
		@"JUPITER|jupiter-oq|What planet's middle has been stretched out like stretching pizza dough?",
		//Saturn
		@"SATURN|saturn-ffq|Titan is what planet's largest moon?",
		@"SATURN|saturn-sq|This planet has 62 moons and an average temperature of -160'C",
		@"SATURN|saturn-oq|What planet's sky transforms into a giant ocean of liquid chemicals?",
		//Uranus
		@"URANUS|uranus-ffq|What planet is considered to be the coldest planet in the Milky Way Galaxy?",
		@"URANUS|uranus-sq|One year on this planet is equivalent to 84 Earth Years, or 30,685 Earth Days.",
		@"URANUS|uranus-oq|What planet ""rolls"" around the Sun like a ball?",
		//Neptune
		@"NEPTUNE|neptune-ffq|What planet's storms reach winds of up to 1,200 miles per hour?",
		@"NEPTUNE|neptune-sq|This planet has 13 moons, and one year is equivalent to 248 Earth Years, or 60,155 Earth days.",
		@"NEPTUNE|neptune-oq|What planet is named after the Roman god of the sea?",
		//Pluto
		@"PLUTO|pluto-ffq|What planet was classified as a dwarf planet?",
		@"PLUTO|pluto-sq|This planet was stripped of its planetary status, and is now a Dwarf Planet.",
		@"PLUTO|pluto-oq|What dwarf planet lies in the Kuiper Belt?",
		
		//Man Made Artifacts forms
		//Solar Probe
		@"SOLARPROBE|solarprobe-ffq|What space probe is set to explore the Sun in 2018?",
		@"SOLARPROBE|solarprobe-sq|This solar probe's mission was to explore the dusty plasma phenomena near the Sun, among other things.",
		@"SOLARPROBE|solarprobe-oq|What probe will be launched in 2018?",
		//Mariner
		@"MARINER|mariner-ffq|What space probe successfully visited Mercury?",
		@"MARINER|mariner-sq|This space probe was one of 10 sent to Mercury.",
		@"MARINER|mariner-oq|What space probe was the first to take pictures of other planets?",
		//Magellan
		@"MAGELLAN|magellan-ffq|What space probe mapped out 98% of Venus' surface?",
		@"MAGELLAN|magellan-sq|This 2,280 pound space probe was launched from a space shuttle in space.",
		@"MAGELLAN|magellan-oq|What space probe is also referred to as the ""Venus Radar Mapper"" and was the fourth successful NASA- funded mission to Venus?",
		//ISS
		@"ISS|iss-ffq|What space station orbits the Earth almost 16 times a day?",
		@"ISS|iss-sq|This space station has a gymnasium, and has housed 204 individuals to date.",
		@"ISS|iss-oq|What space station conducts research on space medicine and space weather?",
		//Rover
		@"ROVER|rover-ffq|What space probe has landed multiple times in Mars?",
		@"ROVER|rover-sq|Designed to coil and uncoil to absorb shocks, this space probe was designed to last 90 days.",
		@"ROVER|rover-oq|What space probe was launched with the task to find answers to possible water on Mars?",
		//Galileo
		@"GALILEO|galileo-ffq|What space probe made the first observation of clouds in another planet's atmosphere?",
		@"GALILEO|galileo-sq|This space probe documented the only observation of a comet colliding with a planet.",
		@"GALILEO|galileo-oq|What space probe was deliberately destroyed?",
		//Cassini
		@"CASSINI|cassini-ffq|What space probe is currently analyzing Saturn's atmosphere, rings, and moons?",
		@"CASSINI|cassini-sq|This space probe is about the size of a 30- passenger school bus and more than half of its six ton weight is made up of fuel.",
		@"CASSINI|cassini-oq|What space probe was designed by the European Space Agency to study clouds, atmosphere, and surface of Saturn's biggest moon?",
		//Pioneer
		@"PIONEER|pioneer-ffq|What space probe is the oldest NASA spacecraft still in existence?",
		@"PIONEER|pioneer-sq|This space probe weighs 570 pounds and has 6 thrusters.",
		@"PIONEER|pioneer-oq|What space probe carries a graphic message in the form of a gold plaque?",
		//Voyager
		@"VOYAGER|voyager-ffq|What space probe is the farthest manmade object in space?",
		@"VOYAGER|voyager-sq|This space probe contained a disc with photos, drawings, and greetings in different languages.",
		@"VOYAGER|voyager-oq|What space probe has been the only one to explore Neptune?",
		//New Horizon
		@"NEWHORIZON|newhorizon-ffq|What space probe left Earth at the greatest launch speed ever for a manmade object?",
		@"NEWHORIZON|newhorizon-sq|This is the fastest space probe to have ever been launched.",
		@"NEWHORIZON|newhorizon-oq|What space probe is expected to land in July 2015?"
	};

	/// <summary>
	/// Listed in the same order as the first ten question groups, so PlanetNames[n] matches
	/// questions 3n to 3n+2.
	/// </summary>
	public static string[] PlanetNames = new string[]{
		"SUN",
		"MERCURY",
		"VENUS",
		"EARTH",
		"MARS",
		"JUPITER",
		"SATURN",
		"URANUS",
		"NEPTUNE",
		"PLUTO"
	};
	/// <summary>
	/// Follow the planets in the same order, so ProbeNames[n] matches questions 30+3n to 32+3n.
	/// </summary>
	public static string[] ProbeNames = new string[]{
		"SOLARPROBE",
		"MARINER",
		"MAGELLAN",
		"ISS",
		"ROVER",
		"GALILEO",
		"CASSINI",
		"PIONEER",
		"VOYAGER",
		"NEWHORIZON"
	};


	/// <summary>
	/// i counts redraws and is only written to the log; callers leave it at 0.
	/// </summary>
	public static string GetQuestion (int i = 0) {
		string question = string.Empty;
		// Random.Range with int arguments excludes the upper bound, giving 0 to 59.
		int random = Random.Range (0, PlanetQuestions.Length);

		if (MainController.isTrackingDemo) {
			random = demoQuestions [Random.Range (0, demoQuestions.Length)];
		}

		question = PlanetQuestions [random];

		// On a recent repeat, draw again by recursion with i one higher; the result of the new
		// call is returned unchanged.
		if (recentlyAsked.Contains(question)) {
			return GetQuestion(i + 1);
		}

		recentlyAsked.Enqueue (question);
		// Trimming after the enqueue leaves the new question in place and drops the oldest,
		// keeping the count at 14.
		if (recentlyAsked.Count >= UniqueInARow) {
			recentlyAsked.Dequeue ();
		} 
		Debug.Log ("ITERATIONS: " + i);


		// The stored history is pipe-separated indices; with no saved key the split gives one
		// empty piece that fails to parse, so the list starts empty.
		string[] AQA = PlayerPrefs.GetString ("AllQuestionsAsked").Split ('|');
		List <int> AQAInt = new List<int> ();

		foreach (string str in AQA) {
			int n = -1;
			// Pieces that are not integers, and the value -1, are skipped, so a damaged entry is
			// dropped rather than stored again.
			if (int.TryParse (str, out n) && n != -1) {
				AQAInt.Add (n);
			}
		}


		// UniqueQA grows only the first time a given index is asked outside demo mode, so it can
		// reach at most 60.
		if (!MainController.isTrackingDemo && !AQAInt.Contains (random)) {
			PlayerPrefs.SetInt ("UniqueQA", PlayerPrefs.GetInt ("UniqueQA") + 1);

			AQAInt.Add (random);
			string aqaString = string.Empty;
			// The list is never empty here because random was just added; the rest are joined with
			// "|", e.g. [4, 17] becomes "4|17".
			aqaString += string.Empty + AQAInt [0];
			for (int j =1; j < AQAInt.Count; j ++) {
				aqaString += "|" + AQAInt [j];
			}

			PlayerPrefs.SetString ("AllQuestionsAsked", aqaString);
		} 

		// TotalQA counts every non-demo question, repeats included, unlike UniqueQA.
		if (!MainController.isTrackingDemo) {
			PlayerPrefs.SetInt ("TotalQA", PlayerPrefs.GetInt ("TotalQA") + 1);
		}
		// Save runs even in demo mode, when nothing has been changed.
		PlayerPrefs.Save ();

		return question;

	}


	/// <summary>
	/// The count of question strings, 60, for callers that size loops or ranges by it.
	/// </summary>
	public static int PQLength {
		get { return PlanetQuestions.Length; }
	}
}
