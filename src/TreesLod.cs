/*
 * Start builds square holders on a fixed grid spanning ±1500 units, reparents nearby children into
 * them and keeps the non-empty ones; Update toggles those holders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Groups this object's child trees into square blocks on a grid and shows only the blocks whose
/// centre is within dist of the main camera, checked every interval seconds.
/// </summary>
public class TreesLod : MonoBehaviour
{
  private const float worldSize = 1500;
  private static Transform parent_obj;
  private struct TreesBlock
  {
    Transform holder;
    public TreesBlock( Vector3 p, Transform[] all, float size )
    {
      holder = new GameObject().transform;
      holder.position = p;
      // parent_obj is static, so it must be set in Start before any block is built; each
      // instance's Start replaces it.
      holder.SetParent( parent_obj );
      foreach ( Transform t in all )
      {
        Vector3 dist = t.position-holder.position;
        // A tree on an edge shared by two blocks ends up under the later one. Trees outside every
        // block stay on this object and are never toggled.
        if ( Mathf.Abs(dist.x)<=size && Mathf.Abs(dist.z)<=size )
        {
          t.SetParent( holder );
        }
      }
      SetActive( false );
      holder.gameObject.name = "treesBlocs pos = "+holder.position; 
      if ( GetCount()==0 )
      {
        DestroyObj();
      }
    }
    public void SetActive( bool v )
    {
      holder.gameObject.SetActive( v );
    }
    public Vector3 GetPos()
    {
      return holder.position;
    }
    public int GetCount()
    {
      return holder.childCount;
    }
    public void DestroyObj()
    {
      Destroy( holder.gameObject );
    }
  }
  public float blockSize = 100;
  public float dist = 300; 
  float interval = 0.3f;
  float checkTimer;
  Transform[] trees;
  List<TreesBlock> blocks;
  void Start()
  {
    // This uses dist before the lodBias scaling: dist 300 gives 1.8 s between checks. The random
    // start staggers the checks of separate instances.
    interval = 0.3f*(dist/50);
    checkTimer = interval*UnityEngine.Random.value;
    parent_obj = new GameObject().transform;
    parent_obj.name = "TreesLod_"+transform.name;
    blockSize *= QualitySettings.lodBias;
    dist *= QualitySettings.lodBias;
    blocks = new List<TreesBlock>();
    trees = new Transform[transform.childCount];
    int i;
    for ( i=0; i<transform.childCount; i++ )
    {
      trees[i] = transform.GetChild(i);
    }
    // With blockSize 100 and lodBias 1, centres run from -1500 to 1500 in steps of 200: 16 per
    // axis, 256 blocks.
    for ( float x = -worldSize; x < worldSize+blockSize; x += blockSize*2 )
    {
      for ( float y = -worldSize; y < worldSize+blockSize; y += blockSize*2 )
      {
        TreesBlock block = new TreesBlock( new Vector3(x,0,y), trees, blockSize );
        if ( block.GetCount()>0 ) blocks.Add(block);
      }
    }
  }
  void Update()
  {
    // A frame whose deltaTime reaches interval adds nothing to the timer.
    if ( Time.deltaTime < interval ) checkTimer += Time.deltaTime;
    if ( checkTimer < interval ) return;
    if ( Camera.main==null ) return;
    checkTimer = 0;
    foreach ( var block in blocks )
    {
      block.SetActive( Vector3.Distance(block.GetPos(), Camera.main.transform.position) < dist );
    }
  }
}
