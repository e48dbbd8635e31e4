// Stand-in for the SDK's ubershader vertex stage: plain HLSL with the selectors the scene editor's .xdx import sets.
//> selector vertex_color = bool // diffuse colour comes from the vertex colour
//> selector num_dir_lights = 0 // directional lights in the scene
//> selector num_dir_light_shadow_casters = 0 // directional lights that cast shadows
//> selector num_point_lights = 0 // point lights in the scene
//> selector num_point_light_shadow_casters = 0 // point lights that cast shadows
//> selector num_spot_lights = 0 // spot lights in the scene
//> selector num_spot_light_shadow_casters = 0 // spot lights that cast shadows
//> selector num_projected_lights = 0 // projected lights in the scene
//> selector num_projected_light_shadow_casters = 0 // projected lights that cast shadows
//> selector bool_shadow_casters = bool // some light casts shadows

float4x4 world_view_proj_matrix;

struct VS_OUTPUT
{
	float4 pos : POSITION;
	float4 color : COLOR0;
	float2 uv : TEXCOORD0;
};

VS_OUTPUT vs_main(float4 pos : POSITION, float4 color : COLOR0, float2 uv : TEXCOORD0)
{
	VS_OUTPUT o;
	o.pos = mul(pos, world_view_proj_matrix);
#if vertex_color
	o.color = color;
#else
	o.color = float4(1, 1, 1, 1);
#endif
	o.uv = uv;
	return o;
}
