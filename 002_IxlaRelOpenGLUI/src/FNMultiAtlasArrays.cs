//	==================
//	OpenGL FNMultiAtlasArrays Class
//	==================
//
//	This class extends the FNArrays class to support rendering rectangles using multiple image atlases,
//	where normally all rectangles have to use the same atlas.

using System;
using System.Collections.Generic;
using System.Drawing;

using OpenTK;
using OpenTK.Graphics.OpenGL;

using IxlaRel.OpenGL.UI;


namespace IxlaRel.OpenGL.UI
{
	//	====================
	//	FNMultiAtlasArrays Class - An extension of FNArrays to handle rectangles that need different textures.
	//	====================
	
	public class FNMultiAtlasArrays : FNArrays
	{
		//	Instance variables
		
		private List<IFNImageAtlas> rectAtlas = new List<IFNImageAtlas>();
		
		
		//	Public static methods
		
		public static new FNMultiAtlasArrays Create(FNArraysShader shader, PrimitiveType drawMode = PrimitiveType.Triangles, int allocInc = 64)
		{
			// Registers the new instance in the shared FNArrays.arrays table under its id, the
			// same way the base Create does.
			FNArrays.OpenArraysManager(null);
			FNMultiAtlasArrays arrays = new FNMultiAtlasArrays(shader, drawMode, allocInc);
			if (arrays != null) {
				lock (FNArrays.arrays) {
					FNArrays.arrays[arrays.id] = arrays;
				}
			}
			return arrays;
		}
		
		/// <summary>
		/// Start and length count rectangles, since Draw passes atlas-list indexes. The atlas range
		/// is copied so that atlas entries stay aligned with the copied rectangles.
		/// </summary>
		public static FNMultiAtlasArrays Copy(FNMultiAtlasArrays arr, int start, int length)
		{
			FNArrays arrays = Create(arr.Shader, arr.DrawMode, arr.AllocationIncrement);
			FNArrays.Copy(arr, ref arrays, start, length);
			FNMultiAtlasArrays atlasArrays = arrays as FNMultiAtlasArrays;
			atlasArrays.rectAtlas = arr.rectAtlas.GetRange(start, length);
			return atlasArrays;
		}
		
		//	Public initializers/finalizers
		
		private FNMultiAtlasArrays(FNArraysShader shader, PrimitiveType drawMode = PrimitiveType.Triangles, int allocInc = 64) : base(shader, drawMode, allocInc)
		{
		}
		
		~FNMultiAtlasArrays()
		{
			Dispose(false);
		}
		
		//	Clearing (overriding the base class method) and drawing methods
		
		public override void Clear()
		{
			// The atlas list is cleared together with the vertices so that index i still refers to
			// rectangle i.
			rectAtlas.Clear();
			base.Clear();
		}
		
		/// <summary>
		/// Adds exactly one atlas entry per rectangle, which keeps rectAtlas aligned with the
		/// rectangles.
		/// </summary>
		public void AddRect(IFNImageAtlas atlas, float vx1, float vy1, float vx2, float vy2, float tx1, float ty1, float tx2, float ty2, Color color)
		{
			AddRect(vx1, vy1, vx2, vy2, tx1, ty1, tx2, ty2);
			AddRectColors(color);
			AddAtlas(atlas);
		}
		
		//	Class methods
		
		private void AddAtlas(IFNImageAtlas atlas)
		{
			rectAtlas.Add(atlas);
		}
		
		public override void Draw(Matrix4 modelViewMatrix)
		{
			//	Go through all the vertices array slots and create FNArrays objects for each run of vertices that use the same atlas.
			
			Dictionary<int, FNArrays> sortedArrays = new Dictionary<int, FNArrays>();
			
			int runStart = 0;
			// Uses the first rectangle's texture, or 0 when the list is empty.
			int textureId = (rectAtlas.Count > 0) ? rectAtlas[0].TextureId : 0;
			
			// Any exception is discarded, and the remaining textures are not drawn that frame.
			try
			{
				// The loop runs to Count inclusive so that the final run is flushed. Texture ids
				// 3,3,5,3 give runs [0,2) for 3, [2,3) for 5 and [3,4) for 3, and the last run is
				// merged into the first. Rectangles are therefore grouped by texture, not drawn in
				// insertion order.
				for (int i = 0; i <= rectAtlas.Count; ++i)
				{
					if (i == rectAtlas.Count || textureId != rectAtlas[i].TextureId)
					{
						//	We found a run of vertices that uses the same atlas.
						//	Use the FNArrays.Copy method to create a new FNArrays object for the run of vertices.
						
						FNArrays newArrays = FNArrays.Copy(this, runStart, i-runStart);
						
						//	If we already have an FNArrays object to use for the same atlas, add the new object to the existing one.
						
						if (sortedArrays.ContainsKey(textureId)) {
							sortedArrays[textureId].Add(newArrays);
							// The merged copy has served its purpose once added.
							newArrays.Dispose();
						}
						else {
							sortedArrays[textureId] = newArrays;
						}
						
						//	If there are more vertices, get set up for the next run.
						
						if (i < rectAtlas.Count) {
							textureId = rectAtlas[i].TextureId;
							runStart = i;
						}
					}
				}
				
				//	Now render each new FNArrays object.
				
				foreach (var ele in sortedArrays)
				{
					// Texture id 0, also used when there are no rectangles, is never bound or
					// drawn.
					if (ele.Key > 0)
					{
						GL.BindTexture(TextureTarget.Texture2D, ele.Key);
						ele.Value.Draw(modelViewMatrix);
						GL.BindTexture(TextureTarget.Texture2D, 0);
					}
					// The per-texture copies are rebuilt on every Draw and released right after
					// use.
					ele.Value.Dispose();
				}
			}
			catch (Exception) {
			}
		}
	}
}
