/*
 * Forwards Unity's mouse callbacks on this object's collider to another GameObject through
 * SendMessage, with one flag per event deciding whether that event is passed on. The message name
 * is _FunctionName followed by the event name, and this GameObject is sent as the argument, so one
 * receiver can tell several sources apart.
 */
using UnityEngine;

public class MouseMessage : MonoBehaviour
{
    public GameObject   _TargetGameObject;  // 接收消息对象
    public string       _FunctionName;      // 函数名

    public bool         _OnMouseClick;      // 当前需要接收的事件
    public bool         _OnMouseDown;
    public bool         _OnMouseUp;
    public bool         _OnMouseEnter;
    public bool         _OnMouseExit;
    public bool         _OnMouseDrag;
    public bool         _OnMouseOver;

    void OnMouseClick()
    {
        // A missing target drops the event even when its flag is set.
        if (_TargetGameObject == null) {
            return;
        }

        if (_OnMouseClick) {
            // With _FunctionName "Shop" the receiver needs a method named "ShopOnMouseClick";
            // SendMessage without options requires a receiver, and Unity logs an error when none
            // has that method.
            _TargetGameObject.SendMessage(_FunctionName + "OnMouseClick", this.gameObject);
        }
    }

    /// <summary>
    /// Unity calls this only when the button is released over the same collider it was pressed on,
    /// so it serves as the click event.
    /// </summary>
    void OnMouseUpAsButton()
    {
        OnMouseClick();
    }

    void OnMouseDown()
    {
        if (_TargetGameObject == null) {
            return;
        }

        if (_OnMouseDown) {
            _TargetGameObject.SendMessage(_FunctionName + "OnMouseDown", this.gameObject);
        }
    }

    void OnMouseUp()
    {
        if (_TargetGameObject == null) {
            return;
        }

        if (_OnMouseUp) {
            _TargetGameObject.SendMessage(_FunctionName + "OnMouseUp", this.gameObject);
        }
    }

    void OnMouseEnter()
    {
        if (_TargetGameObject == null) {
            return;
        }

        if (_OnMouseEnter) {
            _TargetGameObject.SendMessage(_FunctionName + "OnMouseEnter", this.gameObject);
        }
    }

    void OnMouseExit()
    {
        if (_TargetGameObject == null) {
            return;
        }

        if (_OnMouseExit) {
            _TargetGameObject.SendMessage(_FunctionName + "OnMouseExit", this.gameObject);
        }
    }

    void OnMouseDrag()
    {
        if (_TargetGameObject == null) {
            return;
        }

        if (_OnMouseDrag) {
            _TargetGameObject.SendMessage(_FunctionName + "OnMouseDrag", this.gameObject);
        }
    }

    void OnMouseOver()
    {
        if (_TargetGameObject == null) {
            return;
        }

        if (_OnMouseOver) {
            _TargetGameObject.SendMessage(_FunctionName + "OnMouseOver", this.gameObject);
        }
    }
}
