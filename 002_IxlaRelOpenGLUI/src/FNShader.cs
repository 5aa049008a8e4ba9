/*
 * Compiles and links GLSL programs and keeps three shared programs (color, image, text) as lazily
 * built statics, each built from a main source pair or, when that yields no program, from the NP
 * pair. A program id of 0 means "not built": Pause stops constructors from building,
 * InvalidateContext deletes the programs and zeroes their ids, and Resume or the next Bind
 * rebuilds them from the stored sources. FNArraysShader extends the build step by reading its
 * attribute and texture locations once the program links. SetProjectionMatrix pushes one matrix to
 * every shader that already exists.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using SysVersion = System.Version;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI
{
	#region FNShader class

	public class FNShader
	{
		#region Variables, constructors and Create method

		// ---------- static variables ----------

		protected static FNArraysShader colorShader;
		protected static FNArraysShader imageShader;
		protected static FNArraysShader textShader;
		/// <summary>
		/// While true, constructors store their sources but skip Create, so Id stays 0 until Resume
		/// or Bind builds the program.
		/// </summary>
		protected static bool paused;

		// ---------- object variables ----------

		protected int programId;
		/// <summary>
		/// Read from the program after linking; OpenGL gives -1 when the program has no active
		/// uniform of that name.
		/// </summary>
		protected int projectionMatrixLoc;
		protected int modelViewMatrixLoc;
		protected string vertexSource;
		protected string fragmentSource;

		// ---------- constructors and destructors ----------

		public FNShader(string vertexSource, string fragmentSource)
		{
			// save shader source
			this.vertexSource = vertexSource;
			this.fragmentSource = fragmentSource;

			// create the program only if we're not paused
			if (!paused)
				Create();
		}

		// ---------- Create method ----------

		protected virtual void Create(string vertexSource = null, string fragmentSource = null)
		{
			// save the shader source if passed (might be using one of the backup sources)
			if (!string.IsNullOrEmpty(vertexSource))
				this.vertexSource = vertexSource;
			if (!string.IsNullOrEmpty(fragmentSource))
				this.fragmentSource = fragmentSource;

			// load the shaders
			int vertexShader = LoadShader(this.vertexSource, ShaderType.VertexShader);
			// Either call returns 0 on a compile failure, and then no program is created below.
			int fragmentShader = LoadShader(this.fragmentSource, ShaderType.FragmentShader);

			// create the program if shaders were compiled successfully
			if (vertexShader != 0 && fragmentShader != 0)
			{
				programId = GL.CreateProgram();
				if (programId != 0)
				{
					GL.AttachShader(programId, vertexShader);
					GL.AttachShader(programId, fragmentShader);
					GL.LinkProgram(programId);

					// display error if we're unable to create the program
					int linkStatus;
					GL.GetProgram(programId, GetProgramParameterName.LinkStatus, out linkStatus);
					// A link status of 1 means success; a failed program is deleted and its id
					// reset to 0, which tells callers to try the NP sources.
					if (linkStatus != 1)
					{
						string log = GL.GetProgramInfoLog(programId);
						Console.WriteLine("Error linking program: " + log);
						GL.DeleteProgram(programId);
						programId = 0;
					}
				}
			}

			// done with shaders
			if (vertexShader != 0)
				GL.DeleteShader(vertexShader);
			// Shader objects are freed whatever the link result; a linked program keeps its
			// compiled code, so this does not affect rendering.
			if (fragmentShader != 0)
				GL.DeleteShader(fragmentShader);

			// Locations are read only for a linked program, so after a failure the previous values
			// remain.
			if (programId != 0)
			{
				// get locations of matrices
				projectionMatrixLoc = GL.GetUniformLocation(programId, "projectionMatrix");
				modelViewMatrixLoc = GL.GetUniformLocation(programId, "modelViewMatrix");
			}
		}

		#endregion
		#region Object properties and methods

		// ---------- object properties ----------

		public int Id
		{
			get { return programId; }
		}

		public int ProjectionMatrixLoc
		{
			get { return projectionMatrixLoc; }
		}

		public int ModelViewMatrixLoc
		{
			get { return modelViewMatrixLoc; }
		}

		// ---------- Bind method ----------

		public void Bind()
		{
			// Rebuilds a program that was skipped while paused or deleted by InvalidateContext,
			// using the sources Create last stored; if it still fails, UseProgram(0) leaves no
			// program in use.
			if (programId == 0)
				Create();
			GL.UseProgram(programId);
		}

		// ---------- Unbind method ----------

		public void Unbind()
		{
			GL.UseProgram(0);
		}

		// ---------- LoadShader method ----------

		[HandleProcessCorruptedStateExceptions]
		protected int LoadShader(string source, ShaderType type)
		{
			int shader = 0;

			// create shader object and load source
			try
			{
				shader = GL.CreateShader(type);
				GL.ShaderSource(shader, source);

				// compile shader
				GL.CompileShader(shader);

				// display error if something blew up
				int compileStatus;
				GL.GetShader(shader, ShaderParameter.CompileStatus, out compileStatus);
				// Returning 0 here is how Create learns that compilation failed.
				if (compileStatus != 1)
				{
					string log = GL.GetShaderInfoLog(shader);
					Console.WriteLine("Error compiling shader: " + log);
					GL.DeleteShader(shader);
					shader = 0;
				}
			}
			catch (Exception e)
			{
				// log the issue
				FNLogger.Error("FNShader.LoadShader - EXCEPTION: {0}", e.ToString());

				// shaders are the only thing that gets us this far without dieing a horrible death. let the user know what's happening.
				MessageBox.Show(Form.ActiveForm, FNRes.Str.CheckDisplayAdapter, FNRes.Str.CantInitializeVideo, MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Any exception here, including corrupted-state ones that the attribute lets this
				// catch see, shows a message and ends the process with the last Win32 error as the
				// exit code.
				Environment.Exit(Marshal.GetLastWin32Error());
			}

			return shader;
		}

		#endregion
		#region Static methods

		// ---------- Pause method ----------

		public static void Pause()
		{
			// Only sets the flag; programs that already exist are neither deleted nor changed.
			paused = true;
		}

		// ---------- Resume method ----------

		public static void Resume()
		{
			// resume only if we're paused
			if (paused)
			{
				paused = false;

				// recreate all shaders if they didn't survive the pause
				if (colorShader != null && colorShader.Id == 0)
				{
					// Create keeps whichever source pair it is given, so when the NP pair is used,
					// later rebuilds through Bind reuse that pair.
					colorShader.Create(FNRes.Files.ColorVertexShader, FNRes.Files.ColorFragmentShader);
					if (colorShader.Id == 0)
						colorShader.Create(FNRes.Files.ColorVertexShaderNP, FNRes.Files.ColorFragmentShaderNP);
				}
				if (imageShader != null && imageShader.Id == 0)
				{
					imageShader.Create(FNRes.Files.ImageVertexShader, FNRes.Files.ImageFragmentShader);
					if (imageShader.Id == 0)
						imageShader.Create(FNRes.Files.ImageVertexShaderNP, FNRes.Files.ImageFragmentShaderNP);
				}
				if (textShader != null && textShader.Id == 0)
				{
					textShader.Create(FNRes.Files.TextVertexShader, FNRes.Files.TextFragmentShader);
					if (textShader.Id == 0)
						textShader.Create(FNRes.Files.TextVertexShaderNP, FNRes.Files.TextFragmentShaderNP);
				}
			}
		}

		// ---------- InvalidateContext method ----------

		public static void InvalidateContext(FNCanvas canvas)
		{
			// make sure the canvas context is current, or the shaders won't be deleted correctly
			if (canvas != null && !canvas.IsCurrent)
				canvas.MakeCurrent();

			// Zeroing each id lets Resume or the next Bind rebuild the program in whatever context
			// is current then.
			foreach (FNShader s in new FNShader[] { colorShader, imageShader, textShader })
			{
				if (s != null && s.programId != 0)
				{
					GL.DeleteProgram(s.programId);
					s.programId = 0;
				}
			}
		}

		// ---------- ColorShader property ----------

		public static FNArraysShader ColorShader
		{
			get
			{
				if (colorShader == null)
				{
					colorShader = new FNArraysShader(FNRes.Files.ColorVertexShader, FNRes.Files.ColorFragmentShader);
					// If the main sources give no program, the shader is replaced by one built
					// from the NP sources. While paused both have Id 0, and Resume builds the
					// stored one later.
					if (colorShader.Id == 0)
						colorShader = new FNArraysShader(FNRes.Files.ColorVertexShaderNP, FNRes.Files.ColorFragmentShaderNP);
				}
				return colorShader;
			}
		}

		// ---------- ImageShader property ----------

		public static FNArraysShader ImageShader
		{
			get
			{
				if (imageShader == null)
				{
					imageShader = new FNArraysShader(FNRes.Files.ImageVertexShader, FNRes.Files.ImageFragmentShader);
					if (imageShader.Id == 0)
						imageShader = new FNArraysShader(FNRes.Files.ImageVertexShaderNP, FNRes.Files.ImageFragmentShaderNP);
				}
				return imageShader;
			}
		}

		// ---------- TextShader property ----------

		public static FNArraysShader TextShader
		{
			get
			{
				if (textShader == null)
				{
					textShader = new FNArraysShader(FNRes.Files.TextVertexShader, FNRes.Files.TextFragmentShader);
					if (textShader.Id == 0)
						textShader = new FNArraysShader(FNRes.Files.TextVertexShaderNP, FNRes.Files.TextFragmentShaderNP);
				}
				return textShader;
			}
		}

		// ---------- ShaderVersion property ----------

		public static SysVersion ShaderVersion
		{
			get
			{
				// get the shading language version
				SysVersion version = new SysVersion();
				// The first space-separated token that System.Version can parse wins: for "4.60
				// build" the result is 4.60 (major 4, minor 60). If no token parses, the result is
				// Version 0.0.
				string versionStr = GL.GetString(StringName.ShadingLanguageVersion);
				string[] tokens = versionStr.Split(new char[] { ' ' });
				foreach (string token in tokens)
				{
					try
					{
						version = new SysVersion(token);
						break;
					}
					catch { continue; }
				}

				return version;
			}
		}

		#endregion
		#region Object properties and methods

		// ---------- SetProjectionMatrix method ----------

		public static void SetProjectionMatrix(Matrix4 projectionMatrix)
		{
			// Each program must be bound before the uniform call, because GL.UniformMatrix4 acts
			// on the program in use. Shaders not yet created get no matrix, and the last one bound
			// stays in use afterwards.
			if (colorShader != null)
			{
				colorShader.Bind();
				GL.UniformMatrix4(colorShader.ProjectionMatrixLoc, false, ref projectionMatrix);
			}
			if (imageShader != null)
			{
				imageShader.Bind();
				GL.UniformMatrix4(imageShader.ProjectionMatrixLoc, false, ref projectionMatrix);
			}
			if (textShader != null)
			{
				textShader.Bind();
				GL.UniformMatrix4(textShader.ProjectionMatrixLoc, false, ref projectionMatrix);
			}
		}

		#endregion
	}

	#endregion
	#region FNArraysShader class

	/// <summary>
	/// Adds the vertex, texCoord and color attribute locations and the texture uniform location
	/// that array-based drawing needs.
	/// </summary>
	public class FNArraysShader : FNShader
	{
		#region Variables, constructors and Create method

		// ---------- object variables ----------

		protected int vertexLoc;
		protected int texCoordLoc;
		protected int textureLoc;
		protected int colorLoc;

		// ---------- constructors and destructors ----------

		public FNArraysShader(string vertexSource, string fragmentSource) :
			base(vertexSource, fragmentSource)
		{
		}

		// ---------- Create method ----------

		protected override void Create(string vertexSource = null, string fragmentSource = null)
		{
			// The base call runs first so that programId refers to the linked program, or is 0 on
			// failure.
			base.Create(vertexSource, fragmentSource);
			if (programId != 0)
			{
				// get shader attribute and uniform locations
				textureLoc = GL.GetUniformLocation(programId, "texture");
				// OpenGL gives -1 for an attribute that is absent or unused in the linked program.
				vertexLoc = GL.GetAttribLocation(programId, "vertex");
				texCoordLoc = GL.GetAttribLocation(programId, "texCoord");
				colorLoc = GL.GetAttribLocation(programId, "color");
			}
		}

		#endregion
		#region Object properties and methods

		// ---------- object properties ----------

		public int VertexLoc
		{
			get { return vertexLoc; }
		}

		public int TexCoordLoc
		{
			get { return texCoordLoc; }
		}

		public int TextureLoc
		{
			get { return textureLoc; }
		}

		public int ColorLoc
		{
			get { return colorLoc; }
		}

		#endregion
	}

	#endregion
}
