using System.Collections.Generic;

public partial class MathPuzzleLogic
{
    /// <summary>
    /// Fills posibleResults with every correct arrangement of the question's tokens, the question's
    /// own order first: the three numbers are tried in every order around the question's sign, so
    /// "8 + 4 = 12" also accepts "4 + 8 = 12" and "9 - 4 = 5" also accepts "9 - 5 = 4". A question
    /// that is not "number sign number = number" keeps only its own order.
    /// </summary>
    void CreateResults()
    {
        List<string> results = new List<string>();
        results.Add(string.Join(" ", mathElements));

        int[] numbers = new int[3];
        if (mathElements.Length == 5 && mathElements[3] == "=" && (isPlus || isMinus || isMult || isDiv)
            && int.TryParse(mathElements[0], out numbers[0])
            && int.TryParse(mathElements[2], out numbers[1])
            && int.TryParse(mathElements[4], out numbers[2]))
        {
            int[,] orders = { { 0, 1, 2 }, { 1, 0, 2 }, { 0, 2, 1 }, { 2, 0, 1 }, { 1, 2, 0 }, { 2, 1, 0 } };
            for (int i = 0; i < orders.GetLength(0); i++)
            {
                int int1 = numbers[orders[i, 0]];
                int int2 = numbers[orders[i, 1]];
                int int3 = numbers[orders[i, 2]];
                string result = ReturnResultString(int1, mathElements[1], int2, int3);
                if (IsCorrect(int1, int2, int3) && !results.Contains(result))
                {
                    results.Add(result);
                }
            }
        }

        posibleResults = new string[results.Count, mathElements.Length];
        for (int i = 0; i < results.Count; i++)
        {
            string[] tokens = results[i].Split(' ');
            for (int j = 0; j < mathElements.Length; j++)
            {
                posibleResults[i, j] = tokens[j];
            }
        }
    }

    bool IsCorrect(int int1, int int2, int int3)
    {
        if (isPlus)
        {
            return int1 + int2 == int3;
        }
        if (isMinus)
        {
            return int1 - int2 == int3;
        }
        if (isMult)
        {
            return int1 * int2 == int3;
        }
        return int2 != 0 && int1 % int2 == 0 && int1 / int2 == int3;
    }
}
