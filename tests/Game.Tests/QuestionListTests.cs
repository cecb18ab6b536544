/*
 * Draws questions straight from QuestionList with no scene started and checks their format, how
 * often they repeat and the saved counters, in normal and tracking-demo mode.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestionListTests
{
	[Fact]
	public void QuestionsDoNotRepeatAndAreCountedAndSaved()
	{
		Harness h = new Harness("");
		MainController.isTrackingDemo = false;
		List<string> asked = Enumerable.Range(0, 40).Select(i => QuestionList.GetQuestion()).ToList();

		Assert.All(asked, q => Assert.Equal(3, q.Split('|').Length));
		// No question may recur within 15 draws: each draw from index 14 on is checked against the
		// 14 before it, so index 14 is checked against 0 to 13.
		for (int i = 14; i < asked.Count; i++)
			Assert.DoesNotContain(asked[i], asked.Skip(i - 14).Take(14));
		Runtime.Reset();
		Assert.Equal(40, PlayerPrefs.GetInt("TotalQA"));
		// UniqueQA must equal both the distinct entries in the saved list and the distinct
		// questions drawn here.
		int unique = PlayerPrefs.GetString("AllQuestionsAsked").Split('|').Distinct().Count();
		Assert.Equal(unique, PlayerPrefs.GetInt("UniqueQA"));
		Assert.Equal(asked.Distinct().Count(), unique);
	}

	[Fact]
	public void TheTrackingDemoAsksOnlyItsFifteenQuestionsAndCountsNothing()
	{
		Harness h = new Harness("");
		MainController.isTrackingDemo = true;
		List<string> asked = Enumerable.Range(0, 30).Select(i => QuestionList.GetQuestion()).ToList();
		MainController.isTrackingDemo = false;

		Assert.All(asked, q => Assert.Contains(q.Split('|')[0], new[] { "SUN", "MARINER", "EARTH", "SATURN", "PIONEER" }));
		// Thirty draws show all fifteen demo questions at least once.
		Assert.Equal(15, asked.Distinct().Count());
		Assert.Equal(0, PlayerPrefs.GetInt("TotalQA"));
	}
}
