// Fixed-function preview, vertex part: position through the world-view-projection matrix,
// material colours, normal and texture coordinates passed on to ffp.psh.
// dir_light_active, point_light_active and spot_light_active are defined ahead of this text.

float4x4 WorldViewProj;     // c0-c3
float4 MaterialDiffuse;     // c4
float4 MaterialSpecular;    // c5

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
    float4 Specular : COLOR1;
    float2 TexCoord : TEXCOORD0;
    float3 Normal   : TEXCOORD1;
    float3 ModelPos : TEXCOORD2;
};

VS_OUTPUT vs_main(VS_INPUT In)
{
    VS_OUTPUT Out;
    Out.Position = mul(In.Position, WorldViewProj);
    Out.Diffuse  = MaterialDiffuse;
    Out.Specular = MaterialSpecular;
    Out.TexCoord = In.TexCoord;
    Out.Normal   = In.Normal;
    Out.ModelPos = In.Position.xyz;
    return Out;
}
