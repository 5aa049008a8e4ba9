varying vec4 fragColor;
varying vec2 fragTexCoord;
uniform sampler2D texture;
void main()
{
	gl_FragColor = vec4(fragColor.rgb, fragColor.a * texture2D(texture, fragTexCoord).a);
}
