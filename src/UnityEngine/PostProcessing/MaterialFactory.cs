/*
 * Caches one Material per shader name, creating it on first request and destroying all cached
 * materials on Dispose, after which Get builds fresh ones.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        private Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                if (shader == null)
                {
                    // A missing shader throws before anything is cached, so a later Get with the
                    // same name calls Shader.Find again.
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));
                }

                // The name keeps only the text after the last slash, so "Hidden/Blur" becomes
                // "PostFX - Blur"; with no slash LastIndexOf gives -1 and the whole name is used.
                // DontSave keeps the material out of saved scenes.
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            var enumerator = m_Materials.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var material = enumerator.Current.Value;
                GraphicsUtils.Destroy(material);
            }

            m_Materials.Clear();
        }
    }
}
