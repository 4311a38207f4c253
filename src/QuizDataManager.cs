/*
 * Splits CSV quiz data into saved parts of about 100 questions and records part counts, a category
 * list and an installed version in one persistent CDS store. Later it loads a few parts per
 * category into memory so questions can be picked at random. The install coroutines shuffle the
 * questions, spread level 2 and 3 among level 1 and save numbered part stores. CacheQuizData picks
 * parts for each category in DpQuizCategory through PickQuizFileIndex, so LoadQuizCategory or an
 * install must fill DpQuizCategory first. The getters then read the cached dictionaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class QuizDataManager : Singleton<QuizDataManager> {
	/// <summary>
	/// An install saves a part once it holds at least this many questions, and a load stops adding
	/// parts once this many are gathered.
	/// </summary>
	private const int PART_QUIZ_COUNT = 100;
	private const string QUIZ_DATA_NAME = "quiz_data_0.2.2";
	/// <summary>
	/// Holds "quiz_ver", "&lt;key&gt;_pick_rate", "&lt;category&gt;_part_count",
	/// "&lt;category&gt;&lt;ox|4in1&gt;_boss_part_count" and "quiz_category_root".
	/// </summary>
	private CDS cdsQuizInfo;
	public Dictionary<int, ZZDP_QuizCategory> DpQuizCategory = new Dictionary<int, ZZDP_QuizCategory>();
	public Dictionary<int, ZZDP_QuizBoss> DpQuizBoss = new Dictionary<int, ZZDP_QuizBoss>();
	/// <summary>
	/// Filled from "4in1" boss parts, while DpQuizBoss is filled from "ox" parts; both are keyed by
	/// category id.
	/// </summary>
	public Dictionary<int, ZZDP_QuizBoss> DpQuizBossNormal = new Dictionary<int, ZZDP_QuizBoss>();
	private List<int> normalQuizPickRate = new List<int>();
	private List<int> bossQuizPickRate = new List<int>();
	private List<int> boss4in1QuizPickRate = new List<int>();

	protected override void OnAwake()
	{
		DontDestroyOnLoad(this);
		cdsQuizInfo = new CDS(QUIZ_DATA_NAME);
		if(!cdsQuizInfo.Load())
		{
		}
	}

	/// <summary>
	/// Category entries are kept and only their question lists are emptied, so CacheQuizData can
	/// refill them.
	/// </summary>
	public void ClearCache()
	{
		DpQuizBossNormal.Clear();
		DpQuizBoss.Clear();
		foreach (ZZDP_QuizCategory item in DpQuizCategory.Values)
		{
            item.ClearQuizList();
		}

		System.GC.Collect();
	}

	public void InstallComplete(string version)
	{
		cdsQuizInfo.AddData("quiz_ver", version);
		cdsQuizInfo.Save();
	}

	/// <summary>
	/// The new store holds only version "0", so IsInstallCompelte fails for any real version
	/// string.
	/// </summary>
	public void ClearCDS()
	{
		cdsQuizInfo = new CDS(QUIZ_DATA_NAME);
        cdsQuizInfo.AddData("quiz_ver", "0");
        cdsQuizInfo.Save();

        ClearCache();
        DpQuizCategory.Clear();
	}

	public bool IsInstallCompelte(string version)
	{
		if (!cdsQuizInfo.ExistData("quiz_ver"))
		{
			return false;
		}

		return cdsQuizInfo.GetData<string>("quiz_ver") == version;
	}

	/// <summary>
	/// Pads the stored counts with zeros up to fileCount. If the spread from max to min is at most
	/// 3 it picks at random; otherwise it picks the first lowest count. Example: [5,1,2] has a
	/// spread of 4, so it picks index 1 and stores [5,2,2]. The count is only saved when the caller
	/// saves cdsQuizInfo.
	/// </summary>
	private int PickQuizFileIndex(int fileCount, string key)
	{
		List<int> pickrateList = new List<int>();
		int loopCount = fileCount;

		if (cdsQuizInfo.ExistData(key + "_pick_rate"))
		{
			cdsQuizInfo.GetListTypeData(key + "_pick_rate", out pickrateList, null);
			for (int i = pickrateList.Count; i < loopCount; i++)
			{
				pickrateList.Add(0);
			}
		}
		else
		{
			for (int i = 0; i < loopCount; i++)
			{
				pickrateList.Add(0);
			}
		}

		// This happens only when fileCount is zero or less and nothing is stored; the result 0 is
		// not recorded.
		if (pickrateList.Count == 0)
		{
			return 0;
		}

		bool isRandom = true;
		int min = 10000;
		int max = 0;
		foreach (int i in pickrateList)
		{
			if(i < min)
			{
				min = i;
			}

			if(i > max)
			{
				max = i;
			}
		}

		if (max - min > 3)
		{
			isRandom = false;
		}

		int index = 0;
		int minRate = 1000;
		if (isRandom == true)
		{
			index = UnityEngine.Random.Range(0, pickrateList.Count);
		}
		else
		{
			for (int i = 0; i < pickrateList.Count; i++)
			{
				if (minRate > pickrateList[i])
				{
					minRate = pickrateList[i];
					index = i;
				}
			}
		}

		pickrateList[index]++;
		cdsQuizInfo.AddData(key + "_pick_rate", pickrateList);
		return index;
	}

	/// <summary>
	/// Loads parts until it has at least 100 questions, every part is used, or 10 picks have run. A
	/// repeated pick still uses up one of the 10 tries, so fewer distinct parts may load. A part
	/// that fails to load is still marked as used.
	/// </summary>
	private List<ZZData_Quiz> GetRandomQuizListByCategory(int categoryKey)
	{
		List<ZZData_Quiz> quizList = new List<ZZData_Quiz>();
		if(!cdsQuizInfo.ExistData(categoryKey + "_part_count") || cdsQuizInfo.GetData<int>(categoryKey + "_part_count") == 0)
		{
			DpQuizCategory[categoryKey].ClearQuizList();
			return quizList;
		}

		List<int> fileIndexList = new List<int>();
		int fileCount = cdsQuizInfo.GetData<int>(categoryKey + "_part_count");
		int loopCount = 10;
		int forCount = 0;
		while (quizList.Count < PART_QUIZ_COUNT && fileCount > fileIndexList.Count && loopCount > forCount)
		{
			forCount++;

			int quizFileIndex = PickQuizFileIndex(cdsQuizInfo.GetData<int>(categoryKey + "_part_count"), categoryKey.ToString());
			if (fileIndexList.Contains(quizFileIndex))
			{
				continue;
			}

			CDS loadCds = new CDS(categoryKey + "_quiz" + quizFileIndex);
			if (loadCds.Load())
			{
				List<ZZData_Quiz> partQuizList = new List<ZZData_Quiz>();
				loadCds.GetListTypeData("quiz", out partQuizList, null);
				if (partQuizList != null && partQuizList.Count > 0)
				{
					quizList.AddRange(partQuizList);
				}
			}
			else
			{
				Debug.LogError("quiz data invalid partIndex : " + quizFileIndex);
			}

			fileIndexList.Add(quizFileIndex);
		}

		return quizList;
	}

	/// <summary>
	/// The key already carries its suffix, as in "3ox", so pick counts go to "3ox_pick_rate" and
	/// parts are read from "3ox_boss_quiz&lt;i&gt;".
	/// </summary>
	private List<ZZData_QuizBoss> GetRandomBossQuizListByCategory(string categoryKey)
	{
		List<ZZData_QuizBoss> quizList = new List<ZZData_QuizBoss>();
		if(!cdsQuizInfo.ExistData(categoryKey + "_boss_part_count") || cdsQuizInfo.GetData<int>(categoryKey + "_boss_part_count") == 0)
		{
			return quizList;
		}

		List<int> fileIndexList = new List<int>();
		int fileCount = cdsQuizInfo.GetData<int>(categoryKey + "_boss_part_count");
		int loopCount = 10;
		int forCount = 0;
		while (quizList.Count < PART_QUIZ_COUNT && fileCount > fileIndexList.Count && loopCount > forCount)
		{
			forCount++;

			int quizFileIndex = PickQuizFileIndex(cdsQuizInfo.GetData<int>(categoryKey + "_boss_part_count"), categoryKey);
			if (fileIndexList.Contains(quizFileIndex))
			{
				continue;
			}

			CDS loadCds = new CDS(categoryKey + "_boss_quiz" + quizFileIndex);
			if (loadCds.Load())
			{
				List<ZZData_QuizBoss> partQuizList = new List<ZZData_QuizBoss>();
				loadCds.GetListTypeData("quiz", out partQuizList, null);
				if (partQuizList != null && partQuizList.Count > 0)
				{
					quizList.AddRange(partQuizList);
				}
			}
			else
			{
				Debug.LogError("quiz data invalid partIndex : " + quizFileIndex);
			}

			fileIndexList.Add(quizFileIndex);
		}


		return quizList;
	}

	/// <summary>
	/// ClearCache runs first so the Add calls below never meet keys that already exist. The Save at
	/// the end keeps the pick counts that PickQuizFileIndex changed.
	/// </summary>
	public void CacheQuizData()
	{
		ClearCache();

		if(DpQuizCategory.Count == 0)
		{
			Debug.LogError("quiz data setting is invalid. plz first quizCategory Setting.");
			return;
		}

		foreach(int item in DpQuizCategory.Keys)
		{
			if(!cdsQuizInfo.ExistData(item + "_part_count") || cdsQuizInfo.GetData<int>(item + "_part_count") == 0)
			{
				DpQuizCategory[item].ClearQuizList();
			}
			else
			{
				DpQuizCategory[item].SetQuizListData(GetRandomQuizListByCategory(item));
			}

			List<ZZData_QuizBoss> quizBossList = new List<ZZData_QuizBoss>();
			// The keys join the category id and the suffix, the same way
			// InstallBossQuizByCsvCommon writes them.
			if(!cdsQuizInfo.ExistData(item + "ox_boss_part_count") || cdsQuizInfo.GetData<int>(item + "ox_boss_part_count") == 0)
			{
				Debug.Log("ox boss cateogry " + item + " is 0 count");
			}
			else
			{
				DpQuizBoss.Add(item, new ZZDP_QuizBoss(GetRandomBossQuizListByCategory(item + "ox")));
			}


			if(!cdsQuizInfo.ExistData(item + "4in1_boss_part_count") || cdsQuizInfo.GetData<int>(item + "4in1_boss_part_count") == 0)
			{
				Debug.Log("4in1 boss cateogry " + item + " is 0 count");
			}
			else
			{
				DpQuizBossNormal.Add(item, new ZZDP_QuizBoss(GetRandomBossQuizListByCategory(item + "4in1")));
			}
		}

		cdsQuizInfo.Save();
	}

	/// <summary>
	/// Returns false when the root list is null. A repeated CategoryId makes Dictionary.Add throw.
	/// </summary>
	public bool LoadQuizCategory()
	{
		DpQuizCategory.Clear();
		List<ZZData_QuizCategory> categoryList = new List<ZZData_QuizCategory>();
		cdsQuizInfo.GetListTypeData("quiz_category_root", out categoryList, null);
		if (categoryList == null)
		{
			return false;
		}
		else
		{
			foreach(ZZData_QuizCategory item in categoryList)
			{
				DpQuizCategory.Add(item.CategoryId, new ZZDP_QuizCategory(item));
			}
		}
        return true;
	}

	/// <summary>
	/// Coroutine that yields once per saved part. Adding the category throws if its id is already
	/// present. If the CSV fails to parse, the error is logged and the category installs with no
	/// questions.
	/// </summary>
	public IEnumerator InstallCsvQuizCategory(ZZData_QuizCategory category, string csvData)
	{
		DpQuizCategory.Add(category.CategoryId, new ZZDP_QuizCategory(category));

		List<ZZData_Quiz> quizList = new List<ZZData_Quiz>();
		try
		{
			quizList = ProjectCUtil.GetCSVToData<ZZData_Quiz>(csvData, false);
		}
		catch (InvalidCsvFormatException e)
		{
			Debug.LogError(e.Message);
		}

		ProjectCUtil.QuizSetting(quizList);
		quizList.ForEach(x =>
		{
			x.CategoryId = category.CategoryId; 
		});


		// Ordering by new Guids shuffles the list.
		quizList = quizList.OrderBy(x=> Guid.NewGuid()).ToList();
		List<ZZData_Quiz> level1 = quizList.FindAll(x => x.QuizLevel == 1);
		List<ZZData_Quiz> level2 = quizList.FindAll(x => x.QuizLevel == 2);
		List<ZZData_Quiz> level3 = quizList.FindAll(x => x.QuizLevel == 3);

		// These are extra questions per level 1 question. Example: 50, 25 and 10 questions give
		// 0.5 and 0.2, so a level 2 follows every second level 1 question and a level 3 every
		// fifth. With no level 1 questions the float division gives NaN or Infinity, the loop does
		// not run, and everything lands in the last part.
		float level2ShowRate = (float)level2.Count / (float)level1.Count;
		float level3ShowRate = (float)level3.Count / (float)level1.Count;

		float currentlevel2Rate = 0;
		float currentlevel3Rate = 0;

		List<ZZData_Quiz> tempQuizList = new List<ZZData_Quiz>();
		int partIndex = 0;
		for (int i = 0; i < level1.Count; i++)
		{
			tempQuizList.Add(level1[i]);
			currentlevel2Rate += level2ShowRate;
			currentlevel3Rate += level3ShowRate;

			if (currentlevel2Rate >= 1)
			{
				int count = Mathf.FloorToInt(currentlevel2Rate);
				for(int l = 0; l < count; l++)
				{
					if (level2.Count == 0)
					{
						break;
					}
					tempQuizList.Add(level2[0]);
					level2.RemoveAt(0);
				}
				// Subtracting the whole count keeps the fraction for the next question.
				currentlevel2Rate -= count;
			}

			if (currentlevel3Rate >= 1)
			{
				int count = Mathf.FloorToInt(currentlevel3Rate);
				for (int l = 0; l < count; l++)
				{
					if (level3.Count == 0)
					{
						break;
					}
					tempQuizList.Add(level3[0]);
					level3.RemoveAt(0);
				}
				currentlevel3Rate -= count;
			}

			// The check comes after the level 2 and 3 followers are added, so a part can go
			// slightly over 100.
			if (tempQuizList.Count >= PART_QUIZ_COUNT)
			{
				CDS cds = new CDS(category.CategoryId + "_quiz" + partIndex);
				cds.AddData("quiz", tempQuizList);
				cds.Save();

				tempQuizList.Clear();
				partIndex++;
				yield return null;
			}
		}

		// Questions left over from rounding go into the last part.
		if(level2.Count > 0)
		{
			tempQuizList.AddRange(level2);
		}

		if(level3.Count > 0)
		{
			tempQuizList.AddRange(level3);
		}

		if(tempQuizList.Count > 0)
		{
			CDS cds = new CDS(category.CategoryId + "_quiz" + partIndex);
			cds.AddData("quiz", tempQuizList);
			cds.Save();

			tempQuizList.Clear();
			partIndex++;
			yield return null;
		}

		// partIndex now equals the number of parts saved. The full category list is written too,
		// so LoadQuizCategory can rebuild it.
		cdsQuizInfo.AddData(category.CategoryId + "_part_count", partIndex);
		List<ZZData_QuizCategory> categorylist = new List<ZZData_QuizCategory>();
		foreach (ZZDP_QuizCategory dpcategory in DpQuizCategory.Values)
		{
			categorylist.Add(dpcategory.GetData());
		}
		cdsQuizInfo.AddData("quiz_category_root", categorylist);
		cdsQuizInfo.Save();
		yield return null;
	}

	public IEnumerator InstallBoss4in1QuizByCsv(string csvData)
	{
		return InstallBossQuizByCsvCommon("4in1", csvData);
	}

	public IEnumerator InstallBossOXquizByCsv(string csvData)
	{
		return InstallBossQuizByCsvCommon("ox", csvData);
	}

	/// <summary>
	/// Groups rows by their own CategoryId and spreads levels the same way. tempQuizList is emptied
	/// at the end of each category, so parts never mix categories. partIndex restarts for each
	/// category.
	/// </summary>
	private IEnumerator InstallBossQuizByCsvCommon(string bossQuizKey, string csvData)
	{
		List<ZZData_QuizBoss> bossQuizList = ProjectCUtil.GetCSVToData<ZZData_QuizBoss>(csvData, false);
		ProjectCUtil.QuizSetting(bossQuizList);
		bossQuizList = bossQuizList.OrderBy(x => Guid.NewGuid()).ToList();

		Dictionary<int, List<ZZData_QuizBoss>> dicBossQuiz = new Dictionary<int, List<ZZData_QuizBoss>>();
		foreach (ZZData_QuizBoss quiz in bossQuizList)
		{
			if (!dicBossQuiz.ContainsKey(quiz.CategoryId))
			{
				dicBossQuiz.Add(quiz.CategoryId, new List<ZZData_QuizBoss>());
			}

			dicBossQuiz[quiz.CategoryId].Add(quiz);
		}

		List<ZZData_QuizBoss> tempQuizList = new List<ZZData_QuizBoss>();
		int partIndex = 0;
		foreach (int categoryKey in dicBossQuiz.Keys)
		{
			partIndex = 0;
			List<ZZData_QuizBoss> level1 = dicBossQuiz[categoryKey].FindAll(x => x.QuizLevel == 1);
			List<ZZData_QuizBoss> level2 = dicBossQuiz[categoryKey].FindAll(x => x.QuizLevel == 2);
			List<ZZData_QuizBoss> level3 = dicBossQuiz[categoryKey].FindAll(x => x.QuizLevel == 3);

			float level2ShowRate = (float)level2.Count / (float)level1.Count;
			float level3ShowRate = (float)level3.Count / (float)level1.Count;

			float currentlevel2Rate = 0;
			float currentlevel3Rate = 0;
			for (int i = 0; i < level1.Count; i++)
			{
				tempQuizList.Add(level1[i]);
				currentlevel2Rate += level2ShowRate;
				currentlevel3Rate += level3ShowRate;

				if (currentlevel2Rate >= 1)
				{
					int count = Mathf.FloorToInt(currentlevel2Rate);
					for (int l = 0; l < count; l++)
					{
						if (level2.Count == 0)
						{
							break;
						}
						tempQuizList.Add(level2[0]);
						level2.RemoveAt(0);
					}
					currentlevel2Rate -= count;
				}

				if (currentlevel3Rate >= 1)
				{
					int count = Mathf.FloorToInt(currentlevel3Rate);
					for (int l = 0; l < count; l++)
					{
						if (level3.Count == 0)
						{
							break;
						}
						tempQuizList.Add(level3[0]);
						level3.RemoveAt(0);
					}
					currentlevel3Rate -= count;
				}

				if (tempQuizList.Count >= PART_QUIZ_COUNT)
				{
					CDS cds = new CDS(categoryKey + bossQuizKey + "_boss_quiz" + partIndex);
					cds.AddData("quiz", tempQuizList);
					cds.Save();

					tempQuizList.Clear();
					partIndex++;
					yield return null;
				}
			}

			if (level2.Count > 0)
			{
				tempQuizList.AddRange(level2);
			}

			if (level3.Count > 0)
			{
				tempQuizList.AddRange(level3);
			}

			if (tempQuizList.Count > 0)
			{
				CDS cds = new CDS(categoryKey + bossQuizKey + "_boss_quiz" + partIndex);
				cds.AddData("quiz", tempQuizList);
				cds.Save();

				tempQuizList.Clear();
				partIndex++;
				yield return null;
			}

			cdsQuizInfo.AddData(categoryKey + bossQuizKey + "_boss_part_count", partIndex);
		}

		cdsQuizInfo.Save();
		yield return null;
	}

	/// <summary>
	/// Callers pass a 1-based level; GetRandomQuiz receives it 0-based.
	/// </summary>
	public ZZData_Quiz GetQuiz(int category, int level)
	{
		level--;
		return DpQuizCategory[category].GetRandomQuiz(level);
	}

	public ZZData_Quiz GetQuizAnswer_O_ForTutorial(int category)
	{
		return DpQuizCategory[category].GetQuizAnswer_O_ForTutorial();
	}

	/// <summary>
	/// The category argument is replaced by a random key from DpQuizBoss. The fallback is reached
	/// only when DpQuizBoss is empty, and then it returns null.
	/// </summary>
	public ZZData_QuizBoss GetQuizBoss(int category, int level)
	{
		level--;
		int random = UnityEngine.Random.Range(0, DpQuizBoss.Count);
		int index = 0;
		foreach(int key in DpQuizBoss.Keys)
		{
			if(random == index)
			{
				category = key;
				break;
			}
			index++;
		}

		if (!DpQuizBoss.ContainsKey(category))
			return GetBossQuizForException(DpQuizBoss, level);

		return DpQuizBoss[category].GetRandomQuiz(level);
	}
	public ZZData_QuizBoss GetQuizBossNormal(int category, int level)
	{
		level--;
		if (!DpQuizBossNormal.ContainsKey(category))
			return GetBossQuizForException(DpQuizBossNormal, level);

		return DpQuizBossNormal[category].GetRandomQuiz(level);
	}

	/// <summary>
	/// Picks a random entry and returns null only when the dictionary is empty.
	/// </summary>
	private ZZData_QuizBoss GetBossQuizForException(Dictionary<int, ZZDP_QuizBoss> list, int level)
	{
		Debug.LogError("BossQuiz Category is Null. Expception Quiz Return.");

		int random = UnityEngine.Random.Range(0, list.Values.Count);
		int index = 0;
		foreach (ZZDP_QuizBoss dpQuiz in list.Values)
		{
			if (random == index)
			{
				return dpQuiz.GetRandomQuiz(level);
			}
			index++;
		}

		return null;
	}

	public Dictionary<int, ZZDP_QuizCategory> GetQuizCategory()
	{
		return DpQuizCategory;
	}

	public ZZDP_QuizCategory GetQuizCategory(int categoryId)
	{
		return DpQuizCategory[categoryId];
	}
}
