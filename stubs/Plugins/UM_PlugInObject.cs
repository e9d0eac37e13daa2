// Stand-in helper shared by the plug-in stand-ins (not plug-in API): the hidden object that keeps
// their state for the run and answers their calls in a later frame, as a real service would.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_PlugInObject : MonoBehaviour
{
    private readonly List<Action> answers = new List<Action>();

    /// <summary>
    /// The state of type T, made on first use on an object kept across scene loads.
    /// </summary>
    public static T Get<T>() where T : Component
    {
        T state = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
        if (state == null)
        {
            GameObject obj = new GameObject(typeof(T).Name);
            UnityEngine.Object.DontDestroyOnLoad(obj);
            state = obj.AddComponent<T>();
        }
        return state;
    }

    public static void AnswerLater(Action answer)
    {
        Get<UM_PlugInObject>().answers.Add(answer);
    }

    void Update()
    {
        Action[] due = answers.ToArray();
        answers.Clear();
        foreach (Action answer in due)
        {
            answer();
        }
    }
}
