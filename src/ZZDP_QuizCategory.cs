/*
 * Deals quizzes for one category from three level pools filled from the category's own quiz list.
 * Each drawn quiz is removed, so a pool does not repeat until it is refilled. A refill copies the
 * quizzes whose QuizLevel equals the pool index plus one. A refill that finds none switches the
 * provider permanently to random picks from the whole list, with repeats. A tutorial draw takes
 * from the level-0 pool but accepts only quizzes with a non-zero Answer.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

//quiz data provider
public class ZZDP_QuizCategory
{

    private ZZData_QuizCategory dataItem;
    private List<Int32> currentIndexForRandomQuiz = new List<int>();
    public List<List<ZZData_Quiz>> currentQuizList = new List<List<ZZData_Quiz>>(); // level [list<quiz>]
    private bool bCompatible = true;

    /// <summary>
    /// All three pools start empty and are filled lazily by the first draw at each level.
    /// </summary>
    public ZZDP_QuizCategory( ZZData_QuizCategory data)
    {
        dataItem = data;
        for (int i = 0; i < 3; i++)
        {
            currentIndexForRandomQuiz.Add( 0);
            currentQuizList.Add(new List<ZZData_Quiz>());
        }
    }

    #region Public property and Method

    #region 정답 및 문제 체크

    public List<ZZData_Quiz> DpQuizList
    {
        get
        {
            return dataItem.quizList;
        }
    }

    public int DqQuizCategoryId
    {
        get
        {
            return dataItem.CategoryId;
        }
    }

    public string DqQuizCategoryName
    {
        get
        {
            return dataItem.CategoryName;
        }
    }

    public ZZData_QuizCategory GetData()
    {
        return dataItem;
    }
	
	/// <summary>
	/// The stored list becomes a shuffled copy, while the caller's list keeps its order; the pools
	/// keep what they already hold.
	/// </summary>
	public void SetQuizListData(List<ZZData_Quiz> quizlist)
	{
		dataItem.quizList = quizlist;
        ShuffleQuiz();
	}

    /// <summary>
    /// With an empty list, refills add nothing, so the next draw from an empty pool switches off
    /// level matching and then returns null.
    /// </summary>
    public void ClearQuizList()
    {
        dataItem.quizList = new List<ZZData_Quiz>();
    }

    /// <summary>
    /// level must be 0 to 2; for example, level 2 with an empty pool refills from quizzes whose
    /// QuizLevel is 3 and then removes one at random.
    /// </summary>
    public ZZData_Quiz GetRandomQuiz(int level)
    {
        if (bCompatible == false)
            return GetRandomQuizFromAllLevel();

        List<ZZData_Quiz> list = currentQuizList[level];

        if (list.Count > 0)
        {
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

    private ZZData_Quiz GetRandomQuizFromAllLevel()
    {
        if (dataItem.quizList.Count == 0)
            return null;

        Debug.Log("not compatible quiz category : " + this.dataItem.CategoryName + ", All level quiz Picked. ");
        return dataItem.quizList[UnityEngine.Random.Range(0, dataItem.quizList.Count)];
    }

    //튜토리얼 o정답 퀴즈 강제로 1레벨에서 뽑음
    public ZZData_Quiz GetQuizAnswer_O_ForTutorial()
    {
        // Loops until it hits a quiz whose Answer is not 0; if the level-1 pool contains only 0
        // answers, null is returned so the caller can try its other category.
        List<ZZData_Quiz> list = currentQuizList[0];

        int index = 0;
        if (list.Count > 0)
        {
            // Checks index 0 first, so that quiz is kept when its Answer is non-zero; the Exists
            // check ends the loop once no such quiz remains.
            while (list[index].Answer == 0 && list.Exists(q => q.Answer != 0))
            {
                index = UnityEngine.Random.Range(0, list.Count);
            }

            return list[index].Answer == 0 ? null : GetQuizByIndexAndRemove(list, index);
        }
        else
        {
            // Unlike GetRandomQuiz, an empty refill here returns null without switching off level
            // matching.
            RefillQuiz(0);

            if (list.Count == 0)
            {
                return null;
            }   
            else
            {
                while (list[index].Answer == 0 && list.Exists(q => q.Answer != 0))
                {
                    index = UnityEngine.Random.Range(0, list.Count);
                }

                return list[index].Answer == 0 ? null : GetQuizByIndexAndRemove(list, index);
            }
        }
    }

    private ZZData_Quiz GetQuizByIndexAndRemove(List<ZZData_Quiz> list, Int32 index)
    {
        if (list.Count == 0)
            return null;

        ZZData_Quiz insertedQuiz = list[index];
        list.RemoveAt(index);
        return insertedQuiz;
    }

    private void RefillQuiz(int level)
    {
        // The scan starts at this level's stored index, which the constructor sets to 0.
        for (int i = currentIndexForRandomQuiz[level]; i < dataItem.quizList.Count; i++)
        {
            if(dataItem.quizList[i].QuizLevel == level + 1)
                currentQuizList[level].Add(dataItem.quizList[i]);
        }

        ShuffleQuiz();
    }

    private void ShuffleQuiz()
    {
        dataItem.quizList = dataItem.quizList.OrderBy(x => Guid.NewGuid()).ToList<ZZData_Quiz>();
    }
    #endregion

   

    #endregion
}
