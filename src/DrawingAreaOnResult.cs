/*
 * Callback interface that receives a byte-array result or a notice that the canvas is initialized.
 */
using UnityEngine;



public interface DrawingAreaOnResult{
	void onDrawingAreaResult(byte[]result);
	void onDrawingAreaCanvasInitialized();
}
