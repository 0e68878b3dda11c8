/*
 * Applies a pixel shader, loaded from a compiled shader resource in this assembly, to any element
 * that uses it as its Effect. The shader object is built and frozen once and shared by all
 * instances, and Input is bound to sampler register 0.
 */
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Media;

namespace Telerik.JustCode.UserInterface.Theme
{
    public class GreyscaleEffect : ShaderEffect
    {
        public static readonly DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(GreyscaleEffect), 0);
        private static readonly PixelShader pixelShader;

        static GreyscaleEffect()
        {
            pixelShader = new PixelShader();
            pixelShader.UriSource = Global.MakePackUri("CustomEffects/Bytecode/Greyscale.ps");
            pixelShader.Freeze();
        }

        public GreyscaleEffect()
        {
            this.PixelShader = pixelShader;

            // Pushes Input's current value to the shader so that register 0 is set before the
            // first render.
            this.UpdateShaderValue(InputProperty);
        }

        public Brush Input
        {
            get
            {
                return (Brush)this.GetValue(InputProperty);
            }
            set
            {
                this.SetValue(InputProperty, value);
            }
        }
    }
}
