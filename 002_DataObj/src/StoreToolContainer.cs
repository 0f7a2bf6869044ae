/*
 * Builds the store's tool list from the StoreTool config. Entries are filtered, each clone of the
 * GoItem template gets one entry, and the UIGrid then lays the clones out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

public class StoreToolContainer : MonoBehaviour
{
    public GameObject GoItem;

    private IList _config;
    public IList Config
    {
        get
        {
            // Loaded on the first read and cached for later reads.
            if (_config == null)
            {
                _config = ConfigUtil.Instance.Config.GetValue<IList>("StoreTool");
            }
            return _config;
        }
    }

    // Use this for initialization
    void Start()
    {
        // The template is hidden so that only the clones show.
        GoItem.SetActive(false);
        RefreshVal();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void RefreshVal()
    {
        IList<IDictionary> showItems = new List<IDictionary>();
        foreach (IDictionary tool in Config)
        {
            bool isContainShowKey = tool.Contains("show");
            // Entries without a show key are kept, and those with one are kept only when it is
            // true, so {"show": false} is skipped.
            if (!isContainShowKey || (isContainShowKey && tool.GetValue<bool>("show")))
            {
                showItems.Add(tool);
            }
        }

        for (int i = 0; i < showItems.Count; i++)
        {
            GameObject go = Instantiate(GoItem) as GameObject;
            go.name = "Item_" + i;
            go.transform.parent = this.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            StoreToolItem toolItem = go.GetComponent<StoreToolItem>();
            // Assigning ItemInfo makes the item fill its widgets at once.
            toolItem.ItemInfo = showItems[i];
        }

        this.GetComponent<UIGrid>().repositionNow = true;
    }
}
