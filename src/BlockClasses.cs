/*
 * Holds references to the block subsystem components, found in Awake on the child objects named
 * after each type, except ThunderManager, which sits on this same object; other scripts find this
 * object by name and reach each other through these fields.
 */
using UnityEngine;

public class BlockClasses : MonoBehaviour {
	public BlockManager manager;
	public BlockDesigner designer;
	public BlockGenerator generator;
	public BlockAnimator animator;
	public BlockLeveler leveler;
	public BlockMover mover;
	public ThunderManager thunder;


  void Awake() {
  	manager = transform.FindChild("BlockManager").GetComponent<BlockManager>();
  	designer = transform.FindChild("BlockDesigner").GetComponent<BlockDesigner>();
  	generator = transform.FindChild("BlockGenerator").GetComponent<BlockGenerator>();
  	animator = transform.FindChild("BlockAnimator").GetComponent<BlockAnimator>();
  	leveler = transform.FindChild("BlockLeveler").GetComponent<BlockLeveler>();
  	mover = transform.FindChild("BlockMover").GetComponent<BlockMover>();
  	thunder = transform.GetComponent<ThunderManager>();
  }


}
