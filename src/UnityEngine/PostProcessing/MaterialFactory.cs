/*
 * Caches one material per shader name, building it from Shader.Find on first request and
 * destroying every cached material on Dispose.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing {
public sealed class MaterialFactory : IDisposable {
	private Dictionary<string, Material> m_Materials;

	public MaterialFactory() {
		m_Materials = new Dictionary<string, Material>();
	}

	public Material Get(string shaderName) {
		Material material;

		if (!m_Materials.TryGetValue(shaderName, out material)) {
			var shader = Shader.Find(shaderName);

			// An unknown shader name throws, and nothing is cached for it.
			if (shader == null)
				throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

			// For example, "Hidden/Blur" yields the material name "PostFX - Blur"; DontSave keeps
			// the material out of saved scenes.
			material = new Material(shader) {
				name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
				hideFlags = HideFlags.DontSave
			};

			m_Materials.Add(shaderName, material);
		}

		return material;
	}

	public void Dispose() {
		foreach (var mat in m_Materials.Values) {
			GraphicsUtils.Destroy(mat);
		}

		m_Materials.Clear();
	}
}
}
