/*
 * Deals boss quizzes at random from three level pools. Each draw removes its quiz, so a pool does
 * not repeat until it is refilled. An empty pool is refilled from the master list with quizzes
 * whose QuizLevel is the pool index plus one. If a refill finds nothing, the provider switches
 * permanently to picking from the whole master list, where quizzes can repeat.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

//quiz data provider
public class ZZDP_QuizBoss
{

    private List<ZZData_QuizBoss> quizList;
    private List<Int32> currentIndexForRandomQuiz = new List<Int32>();
    public List<List<ZZData_QuizBoss>> currentQuizList = new List<List<ZZData_QuizBoss>>(); // level [list<quiz>]
    private bool bCompatible = true;

    public ZZDP_QuizBoss(List<ZZData_QuizBoss> data)
    {
		quizList = data;
        for (int i = 0; i < 3; i++)
        {
            currentIndexForRandomQuiz.Add(0);
           currentQuizList.Add(new List<ZZData_QuizBoss>());                 
        }

		ShuffleQuiz();

        // The level-0 pool starts with every quiz, whatever its QuizLevel; the other pools start
        // empty and fill on their first request.
        currentQuizList[0].AddRange(quizList);
    }

	/// <summary>
	/// Replaces the master list only; the pools keep their quizzes, and the new list is first used
	/// at the next refill or fallback pick.
	/// </summary>
	public void SetQuizListData(List<ZZData_QuizBoss> _quizlist)
	{
		quizList = _quizlist;
		Debug.Log("SetQuizListData : " + quizList.Count);
	}

    private ZZData_QuizBoss GetRandomQuizFromAllLevel()
    {
        if (quizList.Count == 0)
            return null;

        Debug.Log("boss quiz not compatible.  level is random");
        return quizList[UnityEngine.Random.Range(0, quizList.Count)];
    }

    /// <summary>
    /// level indexes the pools, so it must be 0 to 2; level 1 draws quizzes whose QuizLevel is 2.
    /// </summary>
    public ZZData_QuizBoss GetRandomQuiz(int level)
    {
        if (bCompatible == false)
            return GetRandomQuizFromAllLevel();

        List<ZZData_QuizBoss> list = currentQuizList[level];
		
        if (list.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so the index is always within
            // the pool.
            return GetQuizByIndexAndRemove(list, UnityEngine.Random.Range(0, list.Count));
        }
        else
        {
            RefillQuiz(level);			
            if (list.Count == 0)
            {
                bCompatible = false;
                return GetRandomQuizFromAllLevel();
            }
            else
                return GetQuizByIndexAndRemove(list, UnityEngine.Random.Range(0, list.Count));
        }
    }
	

    private ZZData_QuizBoss GetQuizByIndexAndRemove(List<ZZData_QuizBoss> list, Int32 index)
    {
        if (list.Count == 0)
            return null;

        ZZData_QuizBoss insertedQuiz = list[index];
        list.RemoveAt(index);
        return insertedQuiz;
    }

    private void RefillQuiz(int level)
    {
        Debug.Log("refill quiz level " + level);
        for (int i = currentIndexForRandomQuiz[level]; i < quizList.Count; i++)
        {
            if(quizList[i].QuizLevel == level + 1)
                currentQuizList[level].Add(quizList[i]);
        }
        Debug.Log("refill count :" +  currentQuizList[level].Count);

        ShuffleQuiz();
    }

    private void ShuffleQuiz()
    {
		// Ordering by fresh GUIDs gives a random permutation as a new list, and the order of the
		// list passed in is left alone.
		quizList = quizList.OrderBy(x => Guid.NewGuid()).ToList<ZZData_QuizBoss>();
    }
}
