/*
 * Plain data holder for one quiz entry: id, question text, answers.
 */
using UnityEngine;
using System.Collections.Generic;

public class QueryConfig {
    public int id;
    public string quizText;
    /// <summary>
    /// Starts as an empty list, not null, so answers can be added directly.
    /// </summary>
    public List<string> answers = new List<string>();
}
