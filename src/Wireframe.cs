/*
 * Wireframe is an empty MonoBehaviour. ListStack is a List that adds stack operations working on
 * the list's last element.
 */
using UnityEngine;
using Attributes;
using System.Collections.Generic;
using UnityEngine.Rendering;

public class Wireframe : MonoBehaviour {
    void Start() {
    }

    void Update() {
    }
}

public class ListStack<T> : List<T> {
    public T Pop() {
        // On an empty list the index is -1, so the indexer throws.
        var thing = this[this.Count - 1];
        this.RemoveAt(this.Count - 1);
        return thing;
    }

    public T Peek() {
        return this[this.Count - 1];
    }

    /// <summary>
    /// Because ListStack is still a List, StiltMachine can also remove a waiting key by value from
    /// the middle.
    /// </summary>
    public void Push(T thing) {
        this.Add(thing);
    }
}
