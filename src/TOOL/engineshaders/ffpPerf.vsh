// Fixed-function preview, high-performance vertex part: position, diffuse colour, normal and
// texture coordinates for ffpPerf.psh. The light defines are written ahead of this text.

float4x4 WorldViewProj;     // c0-c3
float4 MaterialDiffuse;     // c4

struct VS_INPUT
{
    float4 Position : POSITION;
    float3 Normal   : NORMAL;
    float2 TexCoord : TEXCOORD0;
};

struct VS_OUTPUT
{
    float4 Position : POSITION;
    float4 Diffuse  : COLOR0;
    float2 TexCoord : TEXCOORD0;
    float3 Normal   : TEXCOORD1;
    float3 ModelPos : TEXCOORD2;
};

VS_OUTPUT vs_main(VS_INPUT In)
{
    VS_OUTPUT Out;
    Out.Position = mul(In.Position, WorldViewProj);
    Out.Diffuse  = MaterialDiffuse;
    Out.TexCoord = In.TexCoord;
    Out.Normal   = In.Normal;
    Out.ModelPos = In.Position.xyz;
    return Out;
}
