/*
 * Item tile that stores an id, image, count, name and description, pushing each into its widget as
 * it is set. A click sends OnItemClicked with the id to the parent. descComp is optional, while
 * the other widgets must be assigned.
 */
using UnityEngine;

public class ToolsInfoBtn : MonoBehaviour {

    public UISprite imgComp;
    public UILabel numComp;
    public UILabel nameComp;
    public UILabel descComp; 
    private string _itemId;
    private string _imgName;
    private int _num;
    private string _name;
    private string _desc;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public string ItemId { 
        get {
            return _itemId;
        }
        set{
            _itemId = value;
        }
       
    }

    public string Img {
        get {
            return _imgName;
        }
        set{
            _imgName = value;
            imgComp.spriteName = value;
        }
    }

    public int Num {
        get {
            return _num;
        }
        set{
            _num = value;
            // A negative count blanks the label: -1 shows nothing, while 0 shows "0".
            if(_num >= 0){
                numComp.text = _num.ToString();
            }else{
                numComp.text = string.Empty;
            }
        }
    }

    public string Name {
        get {
            return _name;
        }
        set{
            _name = value;
            // A null name throws when ToString is called on it.
            nameComp.text = _name.ToString();
        }
    }

    public string Desc {
        get {
            return _desc;
        }
        set{
            _desc = value;
            if(descComp != null){
                descComp.text = _desc.ToString();
            }
        }
    }

    void OnClick() {
        // Uses the default SendMessage option, so Unity reports an error if nothing on the parent
        // handles OnItemClicked.
        transform.parent.SendMessage("OnItemClicked", _itemId);
    }
}
