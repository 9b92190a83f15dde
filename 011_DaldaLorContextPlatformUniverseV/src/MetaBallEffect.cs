/*
 * Exposes a compiled pixel shader, loaded from an application pack resource, as a WPF ShaderEffect
 * whose Input brush is bound to sampler register 0 with bilinear sampling. The shader object is
 * created once in the static constructor and shared by every instance.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Effects;

namespace DaldaLor.ContextPlatform.Universe.Visualizations
{
    public class MetaBallEffect : ShaderEffect
    {
        private static PixelShader _pixelShader;
        public static readonly DependencyProperty InputProperty;

        static MetaBallEffect()
        {
            // Register 0 must match the sampler index that the shader reads its input from.
            InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(MetaBallEffect), 0, SamplingMode.Bilinear);

            _pixelShader = new PixelShader();

            _pixelShader.UriSource = new Uri("pack://application:,,,/UTopographicClusters;component/MetaBallEffect.ps");
        }

        public MetaBallEffect()
        {
            PixelShader = _pixelShader;

            // need to update the PixelShader constantly
            // register all properties mapping to a registered pixel shader variable here
            UpdateShaderValue(InputProperty);
        }

        public Brush Input
        {
            get
            {
                return (Brush)GetValue(InputProperty);
            }
            set
            {
                SetValue(InputProperty, value);
            }
        }

    }
}
