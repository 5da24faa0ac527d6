/*
 * Asset holding a list of grid entries, creatable from the editor's create menu.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Data", menuName = "SingleGrid/Grid", order = 1)]
public class MySingleGridObject : ScriptableObject {
    public List<SingleGrid> singleGridList;
}
